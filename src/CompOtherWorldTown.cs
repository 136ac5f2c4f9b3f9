/*
 * Shows one town marker on the other-world map. InitTown caches the sprite, button and info
 * children, then UpdateState fills them from the city's inventory entry and the world design row.
 * TriggerEnter and TriggerExit show and hide the sprite and its info.
 */
using UnityEngine;

public class CompOtherWorldTown : MonoBehaviour 
{
	public int _cityID;
	public CityInfoData _cityInfo = null;

	DesignCity _designCity = null;
	public DesignOtherWorld _designOtherWorld = null;

	UISprite _townSprite = null;
	UIButton _townButton = null;

	GameObject _infoRoot = null;
	UILabel _townLabel = null;
	GameObject _upgradeNew = null;

	int _prevSeconds = -1;
	bool _isInit = false;

	void Update()
	{
		if(!_isInit)
			return;
		if(!_townSprite.enabled)
			return;
		if(_prevSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - _prevSeconds)
			_prevSeconds = (int)System.Math.Truncate(Time.time);
		else
			return;
	}

	/// <summary>
	/// Must run before the other methods. Update and UpdateState return until it has, and the
	/// trigger methods use the fields it caches.
	/// </summary>
	public void InitTown()
	{
		_townSprite = gameObject.GetComponent<UISprite>();
		_townButton = gameObject.GetComponent<UIButton>();


		_infoRoot = transform.FindChild("Info").gameObject;
		_townLabel = _infoRoot.transform.FindChild("Label").GetComponent<UILabel>();
		_upgradeNew = transform.FindChild("UpgradeNew").gameObject;

		_isInit = true;
		UpdateState();
	}


	public void UpdateState()
	{
		if(!_isInit)
			return;

		// A town that holds no city id is the one of the city being visited.
		if(_cityID == 0)
			_cityID = Global.Instance._GameData._otherWorldCityID;
		_cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityID);
		_designCity = TableManager.Instance.getCity(_cityID);
		// The sprite, button image and label all come from the world row reached through the city
		// info's _worldId, not from the city design row.
		_designOtherWorld = TableManager.Instance.getOtherWorld(_cityInfo._worldId);
		

		_townSprite.atlas = ResManager.GetAtlas(_designOtherWorld._folder, _designOtherWorld._atlas);
		_townSprite.spriteName = _designOtherWorld._image;
		_townButton.normalSprite = _designOtherWorld._image;
		_townLabel.text = TableManager.String(_designOtherWorld._name);

	}

	public void TriggerEnter()
	{
		if(_townSprite.enabled)
			return;
		_townSprite.enabled = true;
		_infoRoot.SetActive(true);
	}

	public void TriggerExit()
	{
		if(!_townSprite.enabled)
			return;
		_townSprite.enabled = false;
		_infoRoot.SetActive(false);
		// Exit also hides the upgrade marker, which TriggerEnter does not turn back on.
		_upgradeNew.SetActive(false);
	}

	/// <summary>
	/// Unlike the tile's version, this passes no callback, so nothing is refreshed after the
	/// effect.
	/// </summary>
	public void OpenEffect()
	{
		// 새로 열리는 지역 이펙트
		GameObject prefab = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		GameObject effect = NGUITools.AddChild(gameObject, prefab);
		AnimationSequence ass = effect.AddComponent<AnimationSequence>();
		ass.PlaySequence("FxDestroy");
	}

	public DesignCity GetDesignCity()
	{
		return _designCity;
	}

	public CityInfoData GetCityInfo()
	{
		return _cityInfo;
	}

}
