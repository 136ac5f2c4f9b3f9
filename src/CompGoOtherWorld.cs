/*
 * Shows one of three child widgets for the other-world entry (Lock, GoOtherWorld,
 * OpenGoOtherWorld) based on the player's honor rank and tutorial progress, and keeps a "New"
 * marker in sync with the city inventory. UpdateState does all the choosing, caches the marker in
 * _new and finishes by calling UpdateOtherWorldNew. OpenGoOtherWorld plays an unlock effect whose
 * end callback calls UpdateState again, so the view matches the new tutorial state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompGoOtherWorld : MonoBehaviour
{
	/// <summary>
	/// Set only inside UpdateState, so UpdateOtherWorldNew does nothing until UpdateState has run
	/// at least once.
	/// </summary>
	private GameObject _new;
	
	public void InitGoOtherWorld()
	{
		UpdateState();
	}
	
	public void UpdateState()
	{
		int openMenuWorldMap = int.Parse(TableManager.Instance.GetGameConfig("OPENMENU_WORLDMAP"));
		// The config value is used both as the honor index threshold and as the key of the honor
		// whose name and sub-name appear in the lock message.
		DesignHonor honorSetting = TableManager.Instance.GetDesignHonor(openMenuWorldMap);
		
		DesignHonor currentHonor = null;
		// During an expedition the rank comes from the expedition's own honor points, not the
		// player's main total.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionInfo._honorPoint);
		}
		else
		{
			currentHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}
		
		GameObject objLock = this.transform.FindChild("Lock").gameObject;
		GameObject objOpen = this.transform.FindChild("GoOtherWorld").gameObject;
		GameObject objLockOpen = this.transform.FindChild("OpenGoOtherWorld").gameObject;
		_new = objOpen.transform.Find("New").gameObject;
		
		// Example: threshold 5 and current honor index 3 show Lock with the required rank's name;
		// index 5 or higher moves on to the tutorial check.
		if (currentHonor._index < openMenuWorldMap)
		{
			objOpen.SetActive(false);
			objLockOpen.SetActive(false);
			objLock.SetActive(true);
			
			UILabel labelMsg = objLock.transform.Find("Label").GetComponent<UILabel>();
			labelMsg.text = string.Format(TableManager.String("UI_TOWN_502"), TableManager.String(honorSetting._name) + " " + TableManager.String(honorSetting._subName));
		}
		else
		{
			if (Tutorial.IsTutorialComplete(DesignTutorial.Group.GoOtherWorld_Open))
			{
				objOpen.SetActive(true);
				objLockOpen.SetActive(false);
				
				// Collects the ids of table worlds whose city has no entry in the inventory. While
				// any remain, every UpdateState call sends a new create request for them.
				List<int> notExistWorldList = new List<int>();
				List<DesignOtherWorld> designOtherWorldList = TableManager.Instance.getOtherWorldList();
				for (int i=0; i<designOtherWorldList.Count; ++i)
				{
					CityInfoData cityInfoData = Global.Instance.GetInventory().GetCityInfo(designOtherWorldList[i]._cityID);
					if (null == cityInfoData)
					{
						notExistWorldList.Add((int)designOtherWorldList[i]._id);
					}
				}
				
				if (0 < notExistWorldList.Count)
				{
					List<DesignOtherWorld> otherWorldList = TableManager.Instance.getOtherWorldList();
					//Create OtherWorld
					WWWCreateWorld www = WebConnector.Instance.Add<WWWCreateWorld>();
					www._inputParam._worldList = notExistWorldList;
					www.Req();
				}
			}
			else
			{
				objOpen.SetActive(false);
				objLockOpen.SetActive(true);
			}
			
			objLock.SetActive(false);
		}
		
		// Applied after the rank and tutorial choice, so an expedition hides all three widgets
		// whatever was chosen above.
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			objOpen.SetActive(false);
			objLockOpen.SetActive(false);
			objLock.SetActive(false);
		}
		
		UpdateOtherWorldNew();
	}
	
	public void OpenGoOtherWorld()
	{
		GameObject objEffect = this.transform.FindChild("OpenEffect").gameObject;
		objEffect.SetActive(true);
		
		objEffect = objEffect.transform.Find("Prefab_FX_LockOpen").gameObject;
		AnimationSequence animSeq = objEffect.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("Ani_FX_RankingOpen", EndOpenGoOtherWorld);
	}
	
	/// <summary>
	/// Runs when the unlock effect's sequence ends: the view is rebuilt first, then the tutorial
	/// group is checked, then the effect's container (the parent of the callback's object) is
	/// hidden.
	/// </summary>
	public void EndOpenGoOtherWorld(GameObject obj)
	{
		UpdateState();
		Tutorial.CheckTutorial(DesignTutorial.Group.GoOtherWorld, null);
		obj.transform.parent.gameObject.SetActive(false);
	}
	
	public void UpdateOtherWorldNew()
	{
		if (null == _new)
		{
			return;
		}
		
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			_new.SetActive(false);
			return;
		}
		
		// Shows the marker as soon as one city is flagged new; with an empty list it ends hidden.
		List<CityInfoData> cityInfoDataList = Global.Instance.GetInventory().GetCityInfoList();
		foreach (CityInfoData cityInfoData in cityInfoDataList)
		{
			if (cityInfoData._isNew)
			{
				_new.SetActive(true);
				return;
			}
		}
		
		_new.SetActive(false);
	}
}
