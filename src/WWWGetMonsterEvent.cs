/*
 * Fetches the monster events of the user's worlds and rebuilds the game data's per-world event
 * table from them. Req sets the user id and builds _webFormat with Ack as the callback. Ack parses
 * the reply and, on success, clears _monsterEventList and stores each event under its _worldId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetMonsterEventParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetMonsterEventParamOutput : WWWParamOutput
{
	public List<MonsterEventData> _listData = new List<MonsterEventData>();
}

/// <summary>
/// Loads the monster events running in the user's worlds.
/// </summary>
public class WWWGetMonsterEvent : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getMonsterEvent/";

	public GetMonsterEventParamInput _inputParam = new GetMonsterEventParamInput();
	public GetMonsterEventParamOutput _outputParam = new GetMonsterEventParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetMonsterEventParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Kept per world, as GameData.GetEventMonsterData reads it.
		Global.Instance._GameData._monsterEventList.Clear();
		// The table was emptied just above, so a world missing from this reply keeps no old event.
		// A later event with the same _worldId overwrites an earlier one.
		foreach (MonsterEventData data in _outputParam._listData)
		{
			Global.Instance._GameData._monsterEventList[data._worldId] = data;
		}

		return _outputParam;
	}
	#endregion
}
