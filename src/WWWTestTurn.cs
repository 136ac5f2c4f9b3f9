/*
 * Test tool request that makes the server pass a number of game turns. Req puts the user id on the
 * input and queues the request with Ack as callback. On success Ack calls SendSchedule so the turn
 * clock asks the server again; a failure is only logged and nothing else is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestTurnParamInput : WWWParamInput
{
	public int _turn; // turns to pass
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestTurnParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: lets game turns pass.
/// </summary>
public class WWWTestTurn : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testTurn/";

	public TestTurnParamInput _inputParam = new TestTurnParamInput();
	public TestTurnParamOutput _outputParam = new TestTurnParamOutput();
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
		// The new turn comes from the schedule request, not from this reply.
		_outputParam = JsonUtility.FromJson<TestTurnParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The server's clock moved: the turn is asked again.
		WebConnector.Instance.SendSchedule();

		return _outputParam;
	}
	#endregion
}
