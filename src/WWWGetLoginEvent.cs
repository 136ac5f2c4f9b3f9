using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetLoginEventParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetLoginEventParamOutput : WWWParamOutput
{
	public int _loginEventId;
	public double _startTimeDouble;
	public byte _today; // day of the event, from 1
	public List<GetLoginEventOutPutData> _listData = new List<GetLoginEventOutPutData>();
}

/// <summary>
/// One day of the daily login event.
/// </summary>
[System.Serializable]
public class GetLoginEventOutPutData
{
	public byte _day;
	public bool _checkDay; // logged in that day
	public bool _checkDayReward; // reward of that day received
}

/// <summary>
/// Loads the daily login event in force and the days checked.
/// </summary>
public class WWWGetLoginEvent : WWWData
{
	#region [Field]
	private string _baseURL = "content/event/getLoginEvent/";

	public GetLoginEventParamInput _inputParam = new GetLoginEventParamInput();
	public GetLoginEventParamOutput _outputParam = new GetLoginEventParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetLoginEventParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		DateTime startTime = _outputParam._startTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._startTimeDouble);
		Global.Instance._GameData._inventory.setLoginEventData(_outputParam._loginEventId, startTime, _outputParam._today, _outputParam._listData);

		return _outputParam;
	}
	#endregion
}
