/*
 * Main popup for an other-world town. It shows the world name, the lord's spine animation and
 * level, how many registration slots are used, and the remaining trade count. It also opens the
 * lord, registration and trade-center popups. InitPopup finds the labels, starts the spine, sets
 * fixed strings, calls UpdateInfo, then runs the tutorial steps. UpdateInfo reads the other-town
 * param on each call and writes a refreshed trade count back when Util returns one. Opening any
 * sub-popup hides the spine, and ShowSpine turns it back on.
 */
using UnityEngine;
using Define;

public class PopupOtherWorldTown : PopupBase
{
	private UILabel			_lordLevel;
	
	private UILabel			_registrationCount;
	
	private UILabel			_tradeCenterCount;
	
	private int				_worldId = 0;
	private int				_cityId = 0;
	
	public GameObject		_objSpine;
	
	public void InitPopup(int cityId)
	{
		CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
		_worldId = cityInfo._worldId;
		_cityId = cityId;
		
		DesignOtherWorld	otherWold = TableManager.Instance.getOtherWorld( Global.Instance._GameData._otherWorldID );
		
		// 지정
		UILabel cityName = transform.Find("CityName").Find("Label").GetComponent<UILabel>();
		// Same label that is set to the world name further down; it stays blank until then.
		cityName.text = string.Empty;
		
		UISprite star = transform.Find("CityName").Find("Icon").GetComponent<UISprite>();
		
		Transform menu = transform.Find("Menu");
		
		_lordLevel = menu.Find("Lord").Find("Lv").GetComponent<UILabel>();
		
		_registrationCount = menu.Find("Registration").Find("Count").GetComponent<UILabel>();
		
		_tradeCenterCount = menu.Find("TradeCenter").Find("Count").GetComponent<UILabel>();
		
		// 도시장
		_objSpine = transform.Find("Menu").Find("Lord").Find("SpinePosition").Find("Prefab_ObjectSpine").gameObject;
		LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		DesignCharacter dc = TableManager.Instance.GetDesignCharacter(lordData._lordId);
		UITexture charTex = transform.Find("Background").GetComponent<UITexture>();
		ObjectSpine objSpine = _objSpine.GetComponent<ObjectSpine>();
		// The lord spine is set up with the Background texture passed in.
		objSpine.Init(dc._spineFolder, dc._spineData, ObjectSpine.Animation.idle, charTex);
		objSpine.SetRenderQValue(1);
		
		UILabel worldName = transform.Find("CityName").Find("Label").GetComponent<UILabel>();
		worldName.text = TableManager.String( otherWold._name );
		
		// 문구
		UILabel registration = menu.Find("Registration").Find("Label").GetComponent<UILabel>();
		registration.text = TableManager.String(104002);
		
		UILabel tradeCenter = menu.Find("TradeCenter").Find("Label").GetComponent<UILabel>();
		tradeCenter.text = TableManager.String(104003);
		
		UpdateInfo();
		
		// Sent only while this tutorial group is incomplete; it also turns off town touch. The
		// current scene must be an OtherWorldScene here.
		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown) == false)
		{
			Tutorial.SendTutorial(DesignTutorial.Group.TouchOtherWorldTown);
			
			OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
			scene.GetOtherWorldManager().UpdateTownTouch(false);
		}
		
		// EndTutorial is passed as the callback for this group.
		Tutorial.CheckTutorial(DesignTutorial.Group.FirstOtherWorldTown, EndTutorial);
	}
	
	public void UpdateInfo()
	{
		CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
		
		// 도시장 레벨
		LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		int lordLevel = lordData._level;
		_lordLevel.text = string.Format(TableManager.String(104004), lordLevel);
		
		// 거점 수
		CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
		DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, registrationData._level);
		int registrationCount = registrationData._characterList.Count;
		// The maximum is _supply[0] of the current level's row, so the label reads as used slots
		// of allowed slots.
		int maxCount = designFacilityLevel._supply[0];
		_registrationCount.text = string.Format(TableManager.String(104005), registrationCount, maxCount);
		
		// 거래소
		TradeCenterData tradeCenterData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
		
		// 무역 회수 갱신하고 갱신되면 등록 목록도 갱신
		short remainCount = 0;
		System.DateTime remainTime = new System.DateTime();
		
		// Util returns a count and an update time through the ref arguments.
		Util.getRemainTradeTime(tradeCenterData._remainTradeUpdateTime, tradeCenterData._remainTradeCount, ref remainCount, ref remainTime);
		
		// Only a positive count is applied: the stored count and time are replaced and both item
		// list strings are cleared.
		if (0 < remainCount)
		{
			tradeCenterData._remainTradeCount = remainCount;
			tradeCenterData._remainTradeUpdateTime = remainTime;
			tradeCenterData._strItemCountList = string.Empty;
			tradeCenterData._strItemTypeList = string.Empty;			
		}
		
		// Shows the stored count, either just refreshed or the earlier value.
		int tradeCenterCount = tradeCenterData._remainTradeCount;
		_tradeCenterCount.text = string.Format(TableManager.String(104006), tradeCenterCount);
		
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(gameObject, PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Lord") == true)
		{
			// The spine is hidden while a sub-popup is open; ShowSpine restores it.
			_objSpine.SetActive(false);
			PopupLordInfo popup = PopupManager.Instance.Show<PopupLordInfo>(PopupManager.PopupType.LordInfo, PopupAnimation.Open, true);
			popup.InitPopup(_cityId);
		}
		else if (btn.gameObject.name.Equals("Registration") == true)
		{
			_objSpine.SetActive(false);
			PopupOtherWorldRegistration popup = PopupManager.Instance.Show<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration, PopupAnimation.Open, true);
			// Uses the global other-world city id rather than _cityId.
			popup.InitPopup(Global.Instance._GameData._otherWorldCityID);
		}
		else if(btn.gameObject.name.Equals("TradeCenter") == true)
		{
			_objSpine.SetActive(false);
			PopupOtherWorldTradeCenter popup = PopupManager.Instance.Show<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter, PopupAnimation.Open, true);
			// The trade center is opened with 0 as its second argument.
			popup.InitPopup(_cityId, 0);
		}
	}
	
	public void ShowSpine()
	{
		_objSpine.SetActive(true);
	}
	
	private void EndTutorial(DesignTutorial.Group group)
	{
		// Reacts only to the FirstOtherWorldTown group and asks the current OtherWorldScene to
		// check tutorial touch.
		if (group == DesignTutorial.Group.FirstOtherWorldTown)
		{
			OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
			scene.CheckTutorialTouch();
		}
	}
}
