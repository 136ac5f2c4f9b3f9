/*
 * Raises a town facility's level and applies the reply. Req fills the user id and registers Ack;
 * the request carries a whole GetTownPramOutPutData. On success, Ack sets gold and items,
 * refreshes the money display and stores the town data from the reply. It then refreshes an open
 * facility upgrade popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeFacilityParamInput : WWWParamInput
{
	/// <summary>
	/// The request sends the full town record, of the same type the reply returns, rather than
	/// single ids.
	/// </summary>
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeFacilityParamOutput : WWWParamOutput
{
	public long _gold;
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of a town facility.
/// </summary>
public class WWWUpgradeFacility : WWWData
{
	#region [Field]
	private string _baseURL = "content/town/upgradeFacility/";

	public UpgradeFacilityParamInput _inputParam = new UpgradeFacilityParamInput();
	public UpgradeFacilityParamOutput _outputParam = new UpgradeFacilityParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeFacilityParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold is the server total, assigned rather than reduced.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Stored before UpdateInformation is called, so any read of the inventory there sees the
		// new town.
		Global.Instance._GameData._inventory.SetTown(_outputParam._data);

		PopupFacilityUpgrade popup = PopupManager.Instance.GetPopupScript<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
		if (popup != null)
		{
			popup.UpdateInformation();
		}

		return _outputParam;
	}
	#endregion
}
