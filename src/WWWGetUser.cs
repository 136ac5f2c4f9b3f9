using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetUserParamInput : WWWParamInput
{
	public string _userName = string.Empty; // the name, or the user code in upper case
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetUserParamOutput : WWWParamOutput
{
	public int _otherUserId;
}

/// <summary>
/// Finds a user by name or code and visits the user's world.
/// </summary>
public class WWWGetUser : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getUser/";

	public GetUserParamInput _inputParam = new GetUserParamInput();
	public GetUserParamOutput _outputParam = new GetUserParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetUserParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The found user's world is opened as a visit.
		WWWGetWorldUser request = WebConnector.Instance.Add<WWWGetWorldUser>();
		request._inputParam._otherUserId = _outputParam._otherUserId;
		request._inputParam._step = 1;
		request._inputParam._type = 3;
		request.Req();

		return _outputParam;
	}
	#endregion
}
