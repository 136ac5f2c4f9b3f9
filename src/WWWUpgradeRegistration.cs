/*
 * Raises a city's registration office and applies the reply. Req fills the user id and registers
 * Ack. On success, Ack sets gold and items, refreshes the money display and stores the office
 * under the world id of the request. It then refreshes the upgrade popup and the registration
 * popup where each is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeRegistrationParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _registrationId;
	public long _registrationIdx;
	/// <summary>
	/// This value is only sent; Ack stores _registrationData from the reply and never reads it.
	/// </summary>
	public int _level; // the level before
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeRegistrationParamOutput : WWWParamOutput
{
	public long _gold;
	public CharacterRegistrationData _registrationData = new CharacterRegistrationData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of the registration office of a city.
/// </summary>
public class WWWUpgradeRegistration : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/upgradeRegistration/";

	public UpgradeRegistrationParamInput _inputParam = new UpgradeRegistrationParamInput();
	public UpgradeRegistrationParamOutput _outputParam = new UpgradeRegistrationParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<UpgradeRegistrationParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold is the server total, assigned rather than reduced.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// The registration office of the world changes with the one of the city visited.
		Global.Instance._GameData._inventory.SetRegistration(new RegistrationParam() { _worldId = _inputParam._worldId, _registrationData = _outputParam._registrationData });

		PopupOtherWorldRegistrationUpgrade popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistrationUpgrade>(PopupManager.PopupType.OtherWorldRegistrationUpgrade);
		if (popup != null)
		{
			// Both refreshes run after SetRegistration, in this order: the upgrade popup first,
			// then the registration popup.
			popup.UpdateInfo();
		}

		// The office under it takes as many characters as its new level holds.
		PopupOtherWorldRegistration registration = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);
		if (registration != null)
		{
			registration.UpdateCharacterList();
		}

		return _outputParam;
	}
	#endregion
}
