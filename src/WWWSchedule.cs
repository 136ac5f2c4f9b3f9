using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ScheduleParamInput : WWWParamInput
{
}

public class ScheduleParamOutput : WWWParamOutput
{
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
	public float _boost;
	public DateTime _lastChangeTime; // JST, made from _lastChangeTimeDouble
	public double _lastChangeTimeDouble;
}

/// <summary>
/// Asks the server for the current game turn and restarts the turn clock from it.
/// </summary>
public class WWWSchedule : WWWData
{
	#region [Field]
	private string _baseURL = "content/schedule/schedule/";

	public ScheduleParamInput _inputParam = new ScheduleParamInput();
	public ScheduleParamOutput _outputParam = new ScheduleParamOutput();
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
		_outputParam = JsonUtility.FromJson<ScheduleParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		_outputParam._lastChangeTime = _outputParam._lastChangeTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._lastChangeTimeDouble);

		// An unchanged total turn leaves the clock waiting; init then returns false.
		Scheduler.Instance.init(_outputParam);

		return _outputParam;
	}

	// Sent by the turn clock in the background.
	public override bool isIndicator()
	{
		return false;
	}
	#endregion
}
