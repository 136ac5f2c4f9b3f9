/*
 * Fills in a missing atlas on this object's UISprite from the named asset bundle, then removes
 * this component shortly afterwards.
 */
using UnityEngine;

public class AtlasApply : MonoBehaviour {
	public string _assetBundle = string.Empty;
	public string _atlas = string.Empty;

	private void Awake()
	{
		UISprite sprite = base.gameObject.GetComponent<UISprite>();
		if(sprite == null)
		{
			// Without a UISprite the removal is never scheduled, so the component stays.
			return;
		}

		if(sprite.atlas == null)
		{
			sprite.atlas = ResManager.GetAtlas(_assetBundle, _atlas);
		}

		this.Invoke("DestroySelf", 0.1f);
	}

	private void DestroySelf()
	{
		GameObject.Destroy(this);
	}
};
