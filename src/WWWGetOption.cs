/*
 * Fetches the push notification settings kept on the server and copies them into the game data as
 * booleans. Req sets the user id and builds _webFormat with Ack as the callback before the base
 * Req. Ack parses the reply and, on success, sets _pushEnable and _pushWorldBossEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetOptionParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetOptionParamOutput : WWWParamOutput
{
	/// <summary>
	/// Sent as a byte flag; Ack maps it to a bool.
	/// </summary>
	public byte _pushEnable;
	public byte _pushWorldBossEnable;
}

/// <summary>
/// Loads the push settings kept on the server.
/// </summary>
public class WWWGetOption : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getOption/";

	public GetOptionParamInput _inputParam = new GetOptionParamInput();
	public GetOptionParamOutput _outputParam = new GetOptionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetOptionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Only the byte 1 means on; 0 and any other value, such as 2, become false.
		Global.Instance._GameData._pushEnable = _outputParam._pushEnable == 1;
		Global.Instance._GameData._pushWorldBossEnable = _outputParam._pushWorldBossEnable == 1;

		return _outputParam;
	}
	#endregion
}
