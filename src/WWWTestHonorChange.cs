/*
 * Test tool request that sets the user's honor point on the server and mirrors the answer locally.
 * Req puts the user id on the input and queues the request with Ack as callback. On success Ack
 * keeps the old honor point as the previous value, stores the returned one and refreshes the money
 * display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestHonorChangeParamInput : WWWParamInput
{
	public int _honorPoint;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestHonorChangeParamOutput : WWWParamOutput
{
	/// <summary>
	/// The value the server stored; Ack uses it, not the one asked for.
	/// </summary>
	public int _honorPoint;
}

/// <summary>
/// Test tool: sets the honor point.
/// </summary>
public class WWWTestHonorChange : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testHonorChange/";

	public TestHonorChangeParamInput _inputParam = new TestHonorChangeParamInput();
	public TestHonorChangeParamOutput _outputParam = new TestHonorChangeParamOutput();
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
		_outputParam = JsonUtility.FromJson<TestHonorChangeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The old value must be saved before the overwrite below, or previous and current would be
		// equal.
		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;
		Global.Instance._GameData._honorPoint = _outputParam._honorPoint;
		SceneDirector.Instance.UpdateMoneyInfo();

		return _outputParam;
	}
	#endregion
}
