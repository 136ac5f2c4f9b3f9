/*
 * Fetches the scenario groups the user has finished and, on a successful reply, adds each group id
 * to the inventory one by one. Req stamps the user id and registers Ack as the reply handler
 * before the base request runs. Ack parses the JSON, logs any result other than success and
 * returns early, and otherwise walks _listData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetScenarioParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetScenarioParamOutput : WWWParamOutput
{
	public List<int> _listData = new List<int>(); // completed scenario groups
}

/// <summary>
/// Loads the scenario groups the user has completed.
/// </summary>
public class WWWGetScenario : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getScenario/";

	public GetScenarioParamInput _inputParam = new GetScenarioParamInput();
	public GetScenarioParamOutput _outputParam = new GetScenarioParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetScenarioParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Groups are only added here and nothing is cleared first, so whether a repeated request
		// doubles entries is up to AddScenario. An empty list leaves the inventory as it was.
		foreach (int group in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.AddScenario(group);
		}

		return _outputParam;
	}
	#endregion
}
