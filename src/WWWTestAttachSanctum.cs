/*
 * Test tool request that attaches the user named by a typed key to the sanctum of a world. Req
 * puts the caller's own user id on the input beside that key and queues the request with Ack as
 * callback. On success Ack queues WWWGetNewEssence to reload data; on failure it only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestAttachSanctumParamInput : WWWParamInput
{
	/// <summary>
	/// Kept apart from _userId, which Req overwrites with the logged-in user on each call.
	/// </summary>
	public string _userkey = string.Empty; // the user to attach, as typed
	public int _worldId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestAttachSanctumParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: attaches a user to a sanctum.
/// </summary>
public class WWWTestAttachSanctum : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testAttachSanctum/";

	public TestAttachSanctumParamInput _inputParam = new TestAttachSanctumParamInput();
	public TestAttachSanctumParamOutput _outputParam = new TestAttachSanctumParamOutput();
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
		// The empty output carries only the base result.
		_outputParam = JsonUtility.FromJson<TestAttachSanctumParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetNewEssence>().Req();

		return _outputParam;
	}
	#endregion
}
