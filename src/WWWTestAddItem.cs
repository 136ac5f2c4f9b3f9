/*
 * Test tool request that adds items of one design id in a given count, with enchant and magic
 * values. Req puts the user id on the input and queues the request with Ack as callback. On
 * success Ack queues WWWGetItem so the local item data is reloaded from the server; on failure it
 * only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestAddItemParamInput : WWWParamInput
{
	public int _designItemId;
	/// <summary>
	/// How many items to add.
	/// </summary>
	public int _count;
	public int _enchant;
	public int _magic;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestAddItemParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: adds items.
/// </summary>
public class WWWTestAddItem : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testAddItem/";

	public TestAddItemParamInput _inputParam = new TestAddItemParamInput();
	public TestAddItemParamOutput _outputParam = new TestAddItemParamOutput();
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
		// The output adds no fields, so only the base result is checked.
		_outputParam = JsonUtility.FromJson<TestAddItemParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetItem>().Req();

		return _outputParam;
	}
	#endregion
}
