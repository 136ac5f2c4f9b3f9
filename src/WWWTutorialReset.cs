/*
 * Asks the server to reset tutorial groups for the current user and mirrors the reply into the
 * inventory. Req fills the user id and registers Ack as the callback. On success, Ack rebuilds the
 * local tutorial set from the groups the server lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TutorialResetParamInput : WWWParamInput
{
	public int _tutorialGroup; // DesignTutorial.Group.Max resets all
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TutorialResetParamOutput : WWWParamOutput
{
	public List<int> _listData = new List<int>(); // the tutorial groups still complete
}

/// <summary>
/// Test tool: resets tutorial groups.
/// </summary>
public class WWWTutorialReset : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/tutorialReset/";

	public TutorialResetParamInput _inputParam = new TutorialResetParamInput();
	public TutorialResetParamOutput _outputParam = new TutorialResetParamOutput();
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
		_outputParam = JsonUtility.FromJson<TutorialResetParamOutput>(response);

		// On failure the inventory is left as it was.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Clearing first makes the local set equal to the reply: a group left out of _listData is
		// dropped, so with an empty list no group stays marked.
		Global.Instance._GameData._inventory.ClearTutorial();
		foreach (int group in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.AddTutorial(group);
		}

		return _outputParam;
	}
	#endregion
}
