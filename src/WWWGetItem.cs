/*
 * Fetches the user's full item list and hands it to the inventory. Req sets the user id and builds
 * _webFormat with Ack as the callback before the base Req. Ack parses the JSON reply and calls
 * setItemListData only when the result is STATE_SUCCESS; otherwise it logs an error and returns
 * the reply unapplied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetItemParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetItemParamOutput : WWWParamOutput
{
	public List<Item> _listData = new List<Item>();
}

/// <summary>
/// Loads the full item list into the inventory.
/// </summary>
public class WWWGetItem : WWWData
{
	#region [Field]
	private string _baseURL = "content/item/getItem/";

	public GetItemParamInput _inputParam = new GetItemParamInput();
	public GetItemParamOutput _outputParam = new GetItemParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetItemParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Runs only on success, so a failed reply never reaches the inventory.
		Global.Instance._GameData._inventory.setItemListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
