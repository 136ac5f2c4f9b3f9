/*
 * Tells the server that a scenario has been seen and, on success, adds its id to the inventory's
 * scenario records. The id added comes from the input, not the reply's _scenarioID, so it always
 * matches what was sent. A failed result is logged and nothing is added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ScenarioParamInput : WWWParamInput
{
	public int _scenarioID;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ScenarioParamOutput : WWWParamOutput
{
	public int _scenarioID;
}

/// <summary>
/// Records a scenario group as seen.
/// </summary>
public class WWWScenario : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/scenario/";

	public ScenarioParamInput _inputParam = new ScenarioParamInput();
	public ScenarioParamOutput _outputParam = new ScenarioParamOutput();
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
		_outputParam = JsonUtility.FromJson<ScenarioParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// This line runs only after a successful result.
		Global.Instance._GameData._inventory.AddScenario(_inputParam._scenarioID);

		return _outputParam;
	}
	#endregion
}
