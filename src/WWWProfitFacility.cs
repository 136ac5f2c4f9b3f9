/*
 * Sends the user's id, and any town data the caller set, to the town profit-facility endpoint. On
 * a successful reply it writes the returned gold, item changes and town data into the global game
 * data, then refreshes the money display. Req builds the request with Ack as its reply handler.
 * Ack parses the JSON and, when the result is not success, logs and returns without touching game
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ProfitFacilityParamInput : WWWParamInput
{
	/// <summary>
	/// Req never fills this, so the caller sets it before calling Req.
	/// </summary>
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ProfitFacilityParamOutput : WWWParamOutput
{
	public long _gold;
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Collects what a town facility has earned.
/// </summary>
public class WWWProfitFacility : WWWData
{
	#region [Field]
	private string _baseURL = "content/town/profitFacility/";

	public ProfitFacilityParamInput _inputParam = new ProfitFacilityParamInput();
	public ProfitFacilityParamOutput _outputParam = new ProfitFacilityParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		// The user id is read from global game data at send time, replacing any value the caller
		// put there.
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ProfitFacilityParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetTown(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		return _outputParam;
	}
	#endregion
}
