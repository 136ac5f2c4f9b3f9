using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class MissionProgressParamInput : WWWParamInput
{
	public int _condition; // DesignMission.Condition
	public long _value;
	public bool _isSet; // the value is the progress itself, not an addition
	public int _subValue; // the condition's target (a grade ...)
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class MissionProgressParamOutput : WWWParamOutput
{
	public List<GetMissionPramOutPutData> _listData = new List<GetMissionPramOutPutData>(); // the missions changed
	public List<int> _completeList = new List<int>(); // missions completed by this progress
	public List<int> _completeGroupList = new List<int>();
}

/// <summary>
/// Reports the progress of a mission condition; the missions it completes are announced.
/// </summary>
public class WWWMissionProgress : WWWData
{
	#region [Field]
	private string _baseURL = "content/mission/missionProgress/";

	public MissionProgressParamInput _inputParam = new MissionProgressParamInput();
	public MissionProgressParamOutput _outputParam = new MissionProgressParamOutput();
	#endregion

	#region [Method]
	/// <summary>
	/// Reports progress of a mission condition: value is added, or with isSet taken as the progress itself.
	/// </summary>
	public static void SendProgress(DesignMission.Condition condition, long value = 1, bool isSet = false, int subValue = 0)
	{
		WWWMissionProgress www = WebConnector.Instance.Add<WWWMissionProgress>();
		www._inputParam._condition = (int)condition;
		www._inputParam._value = value;
		www._inputParam._isSet = isSet;
		www._inputParam._subValue = subValue;
		www.Req();
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<MissionProgressParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GetMissionPramOutPutData data in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.SetMission(data);
		}

		foreach (int missionID in _outputParam._completeList)
		{
			QuickNotice.AddMission(missionID, false);
		}
		foreach (int groupID in _outputParam._completeGroupList)
		{
			QuickNotice.AddMission(groupID, true);
		}

		return _outputParam;
	}

	// Progress is reported in the background.
	public override bool isIndicator()
	{
		return false;
	}
	#endregion
}
