/*
 * Fetches the character registrations of the other worlds and hands the list to the inventory. Req
 * sets the user id and builds _webFormat with Ack as the callback before the base Req. Ack parses
 * the JSON reply and calls setRegistrationListData only when the result is STATE_SUCCESS;
 * otherwise it logs an error and returns the parsed reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetRegistrationParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetRegistrationParamOutput : WWWParamOutput
{
	public List<RegistrationParam> _listData = new List<RegistrationParam>();
}

/// <summary>
/// Loads the character registrations of the other worlds.
/// </summary>
public class WWWGetRegistration : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/getRegistration/";

	public GetRegistrationParamInput _inputParam = new GetRegistrationParamInput();
	public GetRegistrationParamOutput _outputParam = new GetRegistrationParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetRegistrationParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Skipped on failure, so the inventory keeps whatever registration data it held before.
		Global.Instance._GameData._inventory.setRegistrationListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
