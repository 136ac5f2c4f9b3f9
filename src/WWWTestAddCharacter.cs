/*
 * Test tool request that asks the server to add a character built from a design id, grade, level,
 * enchant and five skills. Req puts the user id on the input and queues the request with Ack as
 * callback. Ack only checks the result. On success it queues a WWWGetCharacter request so the
 * local character list is loaded again; on failure it logs and changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TestAddCharacterParamInput : WWWParamInput
{
	public int _designCharacterId;
	public int _grade;
	public int _level;
	public int _enchant;
	public int _skill1;
	public int _skill2;
	public int _skill3;
	public int _skill4;
	public int _skill5;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TestAddCharacterParamOutput : WWWParamOutput
{
}

/// <summary>
/// Test tool: adds a character.
/// </summary>
public class WWWTestAddCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/test/testAddCharacter/";

	public TestAddCharacterParamInput _inputParam = new TestAddCharacterParamInput();
	public TestAddCharacterParamOutput _outputParam = new TestAddCharacterParamOutput();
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
		// The output has no fields of its own, so only the base result is read.
		_outputParam = JsonUtility.FromJson<TestAddCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The test changed the server's data: it is loaded again.
		WebConnector.Instance.Add<WWWGetCharacter>().Req();

		return _outputParam;
	}
	#endregion
}
