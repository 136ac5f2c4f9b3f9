/*
 * Loads the quick expedition dungeon ids. Req sends only the user id, and Ack replaces the game
 * data list with the reply's ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionQuickSettingGetParamInput : WWWParamInput
{
}

public class ExpeditionQuickSettingGetParamOutput : WWWParamOutput
{
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	public List<int> _dungeonId = new List<int>();
}

/// <summary>
/// Loads the dungeons that quick expeditions aim at.
/// </summary>
public class WWWExpeditionQuickSettingGet : WWWData
{
	private string _baseURL = "content/expedition/expeditionQuickSettingGet/";

	public ExpeditionQuickSettingGetParamInput _inputParam = new ExpeditionQuickSettingGetParamInput();
	public ExpeditionQuickSettingGetParamOutput _outputParam = new ExpeditionQuickSettingGetParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionQuickSettingGetParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Clear then AddRange keeps the same list instance while swapping its contents. An empty
		// reply leaves it empty; a failed one skips this and keeps the previous ids.
		Global.Instance._GameData._lstExpeditionQuickDungeonId.Clear();
		Global.Instance._GameData._lstExpeditionQuickDungeonId.AddRange(_outputParam._dungeonId);

		return _outputParam;
	}
}
