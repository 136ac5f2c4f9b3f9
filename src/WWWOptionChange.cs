/*
 * Saves the push notification settings on the server and mirrors them locally. Req stamps the user
 * id and builds the web format with Ack as its callback before the base sends it. Ack parses the
 * empty reply and, only on success, copies the sent values into the game data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class OptionChangeParamInput : WWWParamInput
{
	public byte _pushEnable;
	public byte _pushWorldBossEnable;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class OptionChangeParamOutput : WWWParamOutput
{
}

/// <summary>
/// Saves the push settings on the server.
/// </summary>
public class WWWOptionChange : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/optionChange/";

	public OptionChangeParamInput _inputParam = new OptionChangeParamInput();
	public OptionChangeParamOutput _outputParam = new OptionChangeParamOutput();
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
		_outputParam = JsonUtility.FromJson<OptionChangeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The local flags come from the input, not the reply. Only a byte of 1 turns a flag on; 0
		// or any other value turns it off.
		Global.Instance._GameData._pushEnable = _inputParam._pushEnable == 1;
		Global.Instance._GameData._pushWorldBossEnable = _inputParam._pushWorldBossEnable == 1;

		return _outputParam;
	}
	#endregion
}
