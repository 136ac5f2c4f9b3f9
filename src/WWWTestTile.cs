/*
 * Test tool request sent for one city of one world. Req puts the user id on the input and queues
 * the request with Ack as callback. On success Ack queues WWWGetCityInfo so city data is loaded
 * again; a failure is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestTileParamInput : WWWParamInput
{
	/// <summary>
	/// The world and, within it, the city the test acts on.
	/// </summary>
	public int _worldId;
	public int _cityId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestTileParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: resets the tiles of an other-world city.
/// </summary>
public class WWWTestTile : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testTile/";

	public TestTileParamInput _inputParam = new TestTileParamInput();
	public TestTileParamOutput _outputParam = new TestTileParamOutput();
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
		// Only the result of the reply is used.
		_outputParam = JsonUtility.FromJson<TestTileParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetCityInfo>().Req();

		return _outputParam;
	}
	#endregion
}
