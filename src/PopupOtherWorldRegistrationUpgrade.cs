/*
 * Shows the current and next level of the other-town registration facility and sends an upgrade
 * request. InitPopup stores the city and registration index, finds the labels under the Normal,
 * MaxLevel and Upgrade children, then calls UpdateInfo. UpdateInfo looks up the facility-level
 * rows for the current level and level+1, and switches between the comparison view and the
 * max-level view. It also passes the next-level row to the consume checker. Message later asks
 * that checker before it builds a WWWUpgradeRegistration request. InitPopup must run before
 * UpdateInfo or Message, because they use the fields it sets.
 */
using UnityEngine;
using Define;

public class PopupOtherWorldRegistrationUpgrade : PopupBase
{
	/// <summary>
	/// Read from the city info once in InitPopup and sent unchanged in the upgrade request;
	/// UpdateInfo does not refresh it.
	/// </summary>
	private long		_registrationIdx;
	private int			_cityId;
	
	// 업그레이드 정보
	private DesignFacilityLevel _designFacilityLevel;
	/// <summary>
	/// Row for level+1; when it is null there is no further level and the max-level view is shown.
	/// </summary>
	private DesignFacilityLevel _designNextFacilityLevel;
	
	// 오브젝트
	private GameObject _normalObj;
	private GameObject _maxLevelObj;
	private GameObject _upgradeObj;
	
	// 필요재료
	private UILabel _money;
	
	private UILabel _beforeLevel;
	private UILabel _beforeInfo;
	private UILabel _beforeInfo2;
	private UILabel _afterLevel;
	private UILabel _afterInfo;
	private UILabel _afterInfo2;
	
	private CheckConsumeFacilityUpgrade _checkConsumeFacilityUpgrade;
	
	public void InitPopup(int cityId)
	{
		_cityId = cityId;
		
		CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
		_registrationIdx = cityInfo._registrationIdx;
		
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		
		_normalObj = transform.Find("Normal").gameObject;
		_maxLevelObj = transform.Find("MaxLevel").gameObject;
		
		_beforeLevel = _normalObj.transform.Find("UpgradeBenefit").Find("BeforeLevel").GetComponent<UILabel>();
		_beforeInfo = _normalObj.transform.Find("UpgradeBenefit").Find("Now").Find("Label1").GetComponent<UILabel>();
		_beforeInfo2 = _normalObj.transform.Find("UpgradeBenefit").Find("Now").Find("Label2").GetComponent<UILabel>();
		_afterLevel = _normalObj.transform.Find("UpgradeBenefit").Find("AfterLevel").GetComponent<UILabel>();
		_afterInfo = _normalObj.transform.Find("UpgradeBenefit").Find("After").Find("Label1").GetComponent<UILabel>();
		_afterInfo2 = _normalObj.transform.Find("UpgradeBenefit").Find("After").Find("Label2").GetComponent<UILabel>();
		_checkConsumeFacilityUpgrade = _normalObj.transform.Find("Resource").Find("CheckConsume").GetComponent<CheckConsumeFacilityUpgrade>();
		
		_upgradeObj = transform.Find("Upgrade").gameObject;
		
		// string
		UILabel desc = _maxLevelObj.transform.Find("Label").GetComponent<UILabel>();
		
		desc.text = TableManager.String(66105);
		
		// Runs last because it writes to every label found above.
		UpdateInfo();
	}
	
	public void UpdateInfo()
	{
		UpdateMoneyInfo();
		
		CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
		
		// The registration data comes from the other-town param, not from the city passed to
		// InitPopup. For example, level 3 looks up row 3 here and row 4 on the next line.
		_designFacilityLevel = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, registrationData._level);
		// level+1 is computed as an int and narrowed back to short for the lookup.
		_designNextFacilityLevel = TableManager.Instance.GetFacilityLevel(registrationData._registrationId, (short)(registrationData._level+1));
		
		if (_designNextFacilityLevel == null)
		{
			_normalObj.gameObject.SetActive(false);
			_upgradeObj.gameObject.SetActive(false);
			_maxLevelObj.gameObject.SetActive(true);
		}
		else
		{
			_normalObj.gameObject.SetActive(true);
			_upgradeObj.gameObject.SetActive(true);
			_maxLevelObj.gameObject.SetActive(false);
			
			// _supply[1] is treated as minutes and shown as hours, so 90 gives TotalHours 1.5.
			// _supply[0] is shown as it is through string 104801.
			System.TimeSpan beforeTotalHours = System.TimeSpan.FromMinutes( _designFacilityLevel._supply[1] );
			
			_beforeLevel.text = _designFacilityLevel._level.ToString();
			_beforeInfo.text = string.Format(TableManager.String(104801), _designFacilityLevel._supply[0]);
			_beforeInfo2.text = string.Format(TableManager.String(104802), beforeTotalHours.TotalHours);
			
			System.TimeSpan afterTotalHours = System.TimeSpan.FromMinutes( _designNextFacilityLevel._supply[1] );
			
			_afterLevel.text = _designNextFacilityLevel._level.ToString();
			_afterInfo.text = string.Format(TableManager.String(104801), _designNextFacilityLevel._supply[0]);
			_afterInfo2.text = string.Format(TableManager.String(104802), afterTotalHours.TotalHours);
			
			// Re-run on every refresh, so the checker always tests the cost of the level after the
			// current one.
			_checkConsumeFacilityUpgrade.init(_designNextFacilityLevel, this);
		}
	}
	
	public void UpdateMoneyInfo()
	{
		// N0 adds group separators and drops decimals, so 1234567 shows as 1,234,567 under an
		// English culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(gameObject, PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Upgrade") == true)
		{
			// Any result other than result_Completed shows the same message and sends no request.
			CheckConsume.eResult result = _checkConsumeFacilityUpgrade.check();
			if (result != CheckConsume.eResult.result_Completed)
			{
				InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1f);
				return;
			}
			
			// 서버에 요청
			CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
			CharacterRegistrationData registrationData = Global.Instance.GetInventory().GetOtherTownParam()._registrationData;
			
			WWWUpgradeRegistration wwwUpgradeRegistration = WebConnector.Instance.Add<WWWUpgradeRegistration>();
			
			wwwUpgradeRegistration._inputParam._worldId = cityInfo._worldId;
			wwwUpgradeRegistration._inputParam._cityId = cityInfo._cityId;
			wwwUpgradeRegistration._inputParam._registrationId = registrationData._registrationId;
			wwwUpgradeRegistration._inputParam._registrationIdx = _registrationIdx;
			// Sends the current level, not the target level.
			wwwUpgradeRegistration._inputParam._level = registrationData._level;
			// Passes the pressed button along with the request.
			wwwUpgradeRegistration._reqButton = btn;
			wwwUpgradeRegistration.Req();
		}
		
		
	}
}
