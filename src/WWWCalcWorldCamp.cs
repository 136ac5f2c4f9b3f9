using System;
using System.Collections.Generic;
using UnityEngine;

public class CalcWorldCampParamInput : WWWParamInput
{
	public int _worldId;
	public int _campId;
	public long _campIdx;
}

public class CalcWorldCampParamOutput : WWWParamOutput
{
	public WorldCamp _camp = new WorldCamp();
}

/// <summary>
/// Brings a world camp up to date (items gathered by its character); the camp comes back.
/// </summary>
public class WWWCalcWorldCamp : WWWData
{
	private string _baseURL = "content/world/calcWorldCamp/";

	public CalcWorldCampParamInput _inputParam = new CalcWorldCampParamInput();
	public CalcWorldCampParamOutput _outputParam = new CalcWorldCampParamOutput();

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
		_outputParam = JsonUtility.FromJson<CalcWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		WorldCamp camp = _outputParam._camp;
		camp._endTime = camp._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(camp._endTimeDouble);
		Global.Instance.GetInventory().SetWorldCamp(camp);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldCamp(camp._worldId);
		}

		return _outputParam;
	}
}
