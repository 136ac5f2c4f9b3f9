using System;
using System.Collections.Generic;
using UnityEngine;

public class EventConnectRewardParamInput : WWWParamInput
{
}

public class EventConnectRewardParamOutput : WWWParamOutput
{
	public long _storageLastIdx;
}

/// <summary>
/// Sent every ten minutes of play: the server gives the connect reward that is due, into the
/// storage.
/// </summary>
public class WWWEventConnectReward : WWWData
{
	private string _baseURL = "content/event/eventConnectReward/";

	public EventConnectRewardParamInput _inputParam = new EventConnectRewardParamInput();
	public EventConnectRewardParamOutput _outputParam = new EventConnectRewardParamOutput();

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
		_outputParam = JsonUtility.FromJson<EventConnectRewardParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// A reward lands in the storage; the storage count is fetched again so the new mark shows.
		if (0 < _outputParam._storageLastIdx)
		{
			WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
			www.Req();
		}

		return _outputParam;
	}
}
