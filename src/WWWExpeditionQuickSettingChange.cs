/*
 * Saves the chosen quick expedition dungeons. Req sends the id list. On success, Ack copies that
 * same request list into game data and closes the setting popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionQuickSettingChangeParamInput : WWWParamInput
{
	public List<int> _dungeonId = new List<int>();
}

/// <summary>
/// Adds no fields; only the inherited result is checked.
/// </summary>
public class ExpeditionQuickSettingChangeParamOutput : WWWParamOutput
{
}

/// <summary>
/// Saves the dungeons that quick expeditions aim at.
/// </summary>
public class WWWExpeditionQuickSettingChange : WWWData
{
	private string _baseURL = "content/expedition/expeditionQuickSettingChange/";

	public ExpeditionQuickSettingChangeParamInput _inputParam = new ExpeditionQuickSettingChangeParamInput();
	public ExpeditionQuickSettingChangeParamOutput _outputParam = new ExpeditionQuickSettingChangeParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionQuickSettingChangeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._lstExpeditionQuickDungeonId.Clear();
		// The local list is taken from what was sent, not from the reply, and only after the
		// server accepted it. A failure keeps the old list and leaves the popup open.
		Global.Instance._GameData._lstExpeditionQuickDungeonId.AddRange(_inputParam._dungeonId);

		PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionQuickSetting, Define.PopupAnimation.Close);

		return _outputParam;
	}
}
