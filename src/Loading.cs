/*
 * A loading overlay created on first access that survives scene loads. StartLoading shows a random
 * tip, and EndLoading destroys the overlay so the next Instance access builds a new one.
 */
using UnityEngine;

public class Loading : MonoBehaviour 
{
	public static Loading _instance = null;
	
	GameObject 	_loadingObject;
	
	UILabel _tip;
		
	public static Loading Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject resource = ResManager.GetObject("Common/Fx_Loading/", "Prefab_Fx_LoadingRoot");
				
				GameObject instance = NGUITools.AddChild(null, resource);
				instance.name = "LoadingRoot";

				_instance = instance.AddComponent<Loading>();
				
				DontDestroyOnLoad(instance);
			}

			return _instance;
		}
	}
	
	void ChangeTip(string tip)
	{
		if(_tip == null)
			return;
					
		_tip.text = tip;
	}
	
	public void StartLoading()
	{
		_tip = transform.FindChild("Tip").GetComponent<UILabel>();
		// NGUITools.RandomRange includes both ends, so tip string IDs run from 500001 to 500059.
		int rand = NGUITools.RandomRange(1,59);
		ChangeTip(TableManager.String(500000+rand));
	}
	
	public void EndLoading()
	{		
		SelfDestroy();
	}
	
	private void SelfDestroy()
	{		
		_instance = null;
		Destroy(this.gameObject);
	}
}
