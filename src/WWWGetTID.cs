/*
 * Fetches two strings, _aosPublicKey and _aosPayLoad, and on success copies them into GameData.
 * Req sets the user id and registers Ack as the callback before the base request. A non-success
 * result is logged and returned, and the values stored earlier stay in GameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetTIDParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetTIDParamOutput : WWWParamOutput
{
	public string _aosPublicKey = string.Empty;
	public string _aosPayLoad = string.Empty;
}

/// <summary>
/// Loads the billing key and the payload that the in-app billing is started with.
/// </summary>
public class WWWGetTID : WWWData
{
	#region [Field]
	private string _baseURL = "content/shop/getTID/";

	public GetTIDParamInput _inputParam = new GetTIDParamInput();
	public GetTIDParamOutput _outputParam = new GetTIDParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetTIDParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Both values are written only together and only on success, so GameData never holds a key
		// from one reply with a payload from another.
		Global.Instance._GameData._aosPublicKey = _outputParam._aosPublicKey;
		Global.Instance._GameData._aosPayLoad = _outputParam._aosPayLoad;

		return _outputParam;
	}
	#endregion
}
