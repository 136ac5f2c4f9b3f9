/*
 * Fetches the user options kept on the server and, on success, copies them into GameData. Req sets
 * the user id and registers Ack before the base request. A failed result is logged and the local
 * option keeps its earlier value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetUserOptionParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetUserOptionParamOutput : WWWParamOutput
{
	public bool _isPvpAutoSave;
}

/// <summary>
/// Loads the user options kept on the server.
/// </summary>
public class WWWGetUserOption : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getUserOption/";

	public GetUserOptionParamInput _inputParam = new GetUserOptionParamInput();
	public GetUserOptionParamOutput _outputParam = new GetUserOptionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetUserOptionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The reply carries a single option, the PvP auto-save flag, and that is the only value
		// written here.
		Global.Instance._GameData._isPvpAutoSave = _outputParam._isPvpAutoSave;

		return _outputParam;
	}
	#endregion
}
