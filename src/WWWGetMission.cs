/*
 * Fetches each mission's current progress value and reward flag and stores the list in the
 * inventory. Req sets the user id and builds _webFormat with Ack as the callback before calling
 * the base Req. Ack parses the reply and calls setMissionListData only on STATE_SUCCESS.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetMissionParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetMissionParamOutput : WWWParamOutput
{
	public List<GetMissionPramOutPutData> _listData = new List<GetMissionPramOutPutData>();
}

/// <summary>
/// Serializable so JsonUtility can fill each list element; each element is one mission.
/// </summary>
[System.Serializable]
public class GetMissionPramOutPutData
{
	public int _missionId;
	/// <summary>
	/// A long, so progress counts beyond the int range still fit.
	/// </summary>
	public long _curValue;
	public bool _isReward;
}

/// <summary>
/// Loads the progress and reward state of the user's missions.
/// </summary>
public class WWWGetMission : WWWData
{
	#region [Field]
	private string _baseURL = "content/mission/getMission/";

	public GetMissionParamInput _inputParam = new GetMissionParamInput();
	public GetMissionParamOutput _outputParam = new GetMissionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetMissionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Skipped on failure, which logs and returns early.
		Global.Instance._GameData._inventory.setMissionListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
