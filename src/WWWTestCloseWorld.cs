/*
 * Test tool request that closes the world with the given id on the server. Req puts the user id on
 * the input and queues the request with Ack as callback. On success Ack queues WWWGetWorld so
 * world data is loaded again; a failed result is logged and nothing else happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestCloseWorldParamInput : WWWParamInput
{
	/// <summary>
	/// Id of the world to close.
	/// </summary>
	public int _worldId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestCloseWorldParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: closes a world again.
/// </summary>
public class WWWTestCloseWorld : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testCloseWorld/";

	public TestCloseWorldParamInput _inputParam = new TestCloseWorldParamInput();
	public TestCloseWorldParamOutput _outputParam = new TestCloseWorldParamOutput();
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
		// The reply matters only for its result code.
		_outputParam = JsonUtility.FromJson<TestCloseWorldParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetWorld>().Req();

		return _outputParam;
	}
	#endregion
}
