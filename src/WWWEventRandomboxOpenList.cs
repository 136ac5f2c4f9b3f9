/*
 * Reloads the opened-box list. Req sends only the user id, and Ack empties the game data
 * dictionary and refills it by box id, converting each open time along the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRandomboxOpenListParamInput : WWWParamInput
{
}

public class EventRandomboxOpenListParamOutput : WWWParamOutput
{
	public List<RandomboxEventPramOutPutData> _listData = new List<RandomboxEventPramOutPutData>();
}

/// <summary>
/// Loads the boxes of the box event that the user has opened, by box id.
/// </summary>
public class WWWEventRandomboxOpenList : WWWData
{
	private string _baseURL = "content/event/eventRandomboxOpenList/";

	public EventRandomboxOpenListParamInput _inputParam = new EventRandomboxOpenListParamInput();
	public EventRandomboxOpenListParamOutput _outputParam = new EventRandomboxOpenListParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EventRandomboxOpenListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Cleared before refilling so boxes missing from the reply are forgotten; a failed reply
		// never reaches here.
		Global.Instance._GameData._randomboxEventOpenList.Clear();
		foreach (RandomboxEventPramOutPutData data in _outputParam._listData)
		{
			// Milliseconds from the Unix epoch, or the default DateTime below 1; a duplicate box
			// id keeps the later entry.
			data._openTime = data._openTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._openTimeDouble);
			Global.Instance._GameData._randomboxEventOpenList[data._boxId] = data;
		}

		return _outputParam;
	}
}
