/*
 * Test tool request that resets a mission, or completes it when _isTestComplete is set, and then
 * reloads the mission list. Req stamps the user id and builds the web format with Ack as its
 * callback before the base sends it. Ack parses the reply, logs and returns on failure, and
 * otherwise passes the returned list to the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class MissionResetParamInput : WWWParamInput
{
	public int _missionID;
	public bool _isTestComplete; // true completes the mission instead of resetting it
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class MissionResetParamOutput : WWWParamOutput
{
	public List<GetMissionPramOutPutData> _listData = new List<GetMissionPramOutPutData>();
}

/// <summary>
/// Test tool: resets (or completes) a mission.
/// </summary>
public class WWWMissionReset : WWWData
{
	#region [Field]
	private string _baseURL = "content/mission/missionReset/";

	public MissionResetParamInput _inputParam = new MissionResetParamInput();
	public MissionResetParamOutput _outputParam = new MissionResetParamOutput();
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
		_outputParam = JsonUtility.FromJson<MissionResetParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The whole list goes through setMissionListData, unlike the per-mission SetMission calls
		// that other mission replies use.
		Global.Instance._GameData._inventory.setMissionListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
