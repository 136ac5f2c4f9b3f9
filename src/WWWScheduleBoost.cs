/*
 * Sends a new turn-clock speed to the server and hands the confirmed answer to the scheduler. Req
 * puts the current user id on the input, builds the web format with Ack as its callback and passes
 * control to the base request. Ack parses the JSON reply, stops with a logged error on any result
 * but success, and otherwise gives the whole output to Scheduler.WWWResponseChangeBoost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ScheduleBoostParamInput : WWWParamInput
{
	/// <summary>
	/// The speed asked for.
	/// </summary>
	public float _boost;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ScheduleBoostParamOutput : WWWParamOutput
{
	/// <summary>
	/// The speed the server settled on; the scheduler receives this value, not the one asked for.
	/// </summary>
	public float _boost;
}

/// <summary>
/// Changes the speed of the game turn clock.
/// </summary>
public class WWWScheduleBoost : WWWData
{
	#region [Field]
	private string _baseURL = "content/schedule/scheduleBoost/";

	public ScheduleBoostParamInput _inputParam = new ScheduleBoostParamInput();
	public ScheduleBoostParamOutput _outputParam = new ScheduleBoostParamOutput();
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
		_outputParam = JsonUtility.FromJson<ScheduleBoostParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Scheduler.Instance.WWWResponseChangeBoost(_outputParam);

		return _outputParam;
	}
	#endregion
}
