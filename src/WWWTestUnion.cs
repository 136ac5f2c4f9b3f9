/*
 * Test tool request that sets the progress value of a union or resets it. Req puts the user id on
 * the input and queues the request with Ack as callback. On success Ack queues WWWGetUnion so
 * union data is loaded again; a failed result is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestUnionParamInput : WWWParamInput
{
	public int _targetId; // union id
	public long _curValue;
	/// <summary>
	/// Chooses between resetting the union and setting it to _curValue.
	/// </summary>
	public bool _isReset;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestUnionParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: sets or resets the progress of a union.
/// </summary>
public class WWWTestUnion : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testUnion/";

	public TestUnionParamInput _inputParam = new TestUnionParamInput();
	public TestUnionParamOutput _outputParam = new TestUnionParamOutput();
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
		// The reply is used only for its result.
		_outputParam = JsonUtility.FromJson<TestUnionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetUnion>().Req();

		return _outputParam;
	}
	#endregion
}
