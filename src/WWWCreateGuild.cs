/*
 * Requests a new guild with the given name, join way and nation. On success it stores the guild
 * id, name and the currencies the server returns, swaps the create and search popups for the guild
 * popup, and reports guild-join mission progress. A prohibited name is handled apart: a message
 * box shows and nothing else changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateGuildParamInput : WWWParamInput
{
	public string _guildName = string.Empty;
	public byte _joinWay;
	public int _nationId;
}

public class CreateGuildParamOutput : WWWParamOutput
{
	public int _guildId;
	public string _guildName = string.Empty;
	public long _gold;
	public int _cash;
	public int _eventCash;
}

/// <summary>
/// Founds a guild with the user as its master; the guild popup opens on it.
/// </summary>
public class WWWCreateGuild : WWWData
{
	private string _baseURL = "content/guild/createGuild/";

	public CreateGuildParamInput _inputParam = new CreateGuildParamInput();
	public CreateGuildParamOutput _outputParam = new CreateGuildParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CreateGuildParamOutput>(response);

		if (_outputParam._result == STATE.STATE_USERNAME_PROHIBITION)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			// Setting success makes WWWData end the request as done, so the rejected name is not
			// treated as a failed request; the message box is the only feedback.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._guildId = _outputParam._guildId;
		Global.Instance._GameData._guildName = _outputParam._guildName;
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

		PopupManager.Instance.Close(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Close);
		// Opened after GameData is updated, so the guild id handed to InitPopup is the new one.
		PopupGuild popup = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		popup.InitPopup(Global.Instance._GameData._guildId);

		WWWMissionProgress.SendProgress(DesignMission.Condition.Guild_Join, 1, true);

		return _outputParam;
	}
}
