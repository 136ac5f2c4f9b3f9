using System;
using System.Collections.Generic;
using UnityEngine;

public class CalcScheduleParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public long _cityIdx;
}

public class CalcScheduleParamOutput : WWWParamOutput
{
	public List<CityInfoData> _cityInfoList = new List<CityInfoData>();
}

/// <summary>
/// Brings an other-world city up to the current turn; the city info comes back.
/// </summary>
public class WWWCalcSchedule : WWWData
{
	private string _baseURL = "content/schedule/calcSchedule/";

	public CalcScheduleParamInput _inputParam = new CalcScheduleParamInput();
	public CalcScheduleParamOutput _outputParam = new CalcScheduleParamOutput();

	// Sent in the background on a timer, so no indicator covers the screen.
	public override bool isIndicator()
	{
		return false;
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CalcScheduleParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetCityInfo(_outputParam._cityInfoList);

		return _outputParam;
	}
}
