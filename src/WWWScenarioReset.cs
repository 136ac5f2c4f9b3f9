/*
 * Asks the server to forget one scenario group, then rebuilds the local scenario records from the
 * reply. On success the inventory's scenarios are cleared and each group in the reply list is
 * added back. The local state therefore mirrors the server's list instead of removing _group
 * locally. A failed result is logged and leaves the records as they were.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ScenarioResetParamInput : WWWParamInput
{
	public int _group;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ScenarioResetParamOutput : WWWParamOutput
{
	public List<int> _listData = new List<int>(); // the scenario groups still complete
}

/// <summary>
/// Test tool: forgets a scenario group.
/// </summary>
public class WWWScenarioReset : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/scenarioReset/";

	public ScenarioResetParamInput _inputParam = new ScenarioResetParamInput();
	public ScenarioResetParamOutput _outputParam = new ScenarioResetParamOutput();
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
		_outputParam = JsonUtility.FromJson<ScenarioResetParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Because clearing comes first, an empty reply list leaves no scenario recorded, and a
		// group listed twice is passed to AddScenario twice.
		Global.Instance._GameData._inventory.ClearScenario();
		foreach (int group in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.AddScenario(group);
		}

		return _outputParam;
	}
	#endregion
}
