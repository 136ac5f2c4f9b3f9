/*
 * Fetches the tutorial groups the user has finished and, on success, adds each group id to the
 * inventory one by one. Req sets the user id and registers Ack before the base request. Ack parses
 * the JSON and logs and returns any non-success result with no change to the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetTutorialParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetTutorialParamOutput : WWWParamOutput
{
	public List<int> _listData = new List<int>(); // completed tutorial groups
}

/// <summary>
/// Loads the tutorial groups the user has completed.
/// </summary>
public class WWWGetTutorial : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/getTutorial/";

	public GetTutorialParamInput _inputParam = new GetTutorialParamInput();
	public GetTutorialParamOutput _outputParam = new GetTutorialParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetTutorialParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Groups are only added and nothing is cleared first, so whether a repeat adds duplicates
		// is up to AddTutorial. An empty list changes nothing.
		foreach (int group in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.AddTutorial(group);
		}

		return _outputParam;
	}
	#endregion
}
