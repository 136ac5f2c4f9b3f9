/*
 * Sends a request to join a guild and applies the answer to the shared game data. Req stamps the
 * current user id into the input, builds the web format with Ack as its callback, then lets the
 * WWWData base send it. Ack parses the JSON reply, logs and returns early on any non-success
 * result, and otherwise refreshes an open guild detail popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class JoinGuildParamInput : WWWParamInput
{
	public int _guildId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class JoinGuildParamOutput : WWWParamOutput
{
	public int _guildId; // set when the guild took the user at once
	public string _guildName = string.Empty;
}

/// <summary>
/// Asks to join a guild.
/// </summary>
public class WWWJoinGuild : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/joinGuild/";

	public JoinGuildParamInput _inputParam = new JoinGuildParamInput();
	public JoinGuildParamOutput _outputParam = new JoinGuildParamOutput();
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
		_outputParam = JsonUtility.FromJson<JoinGuildParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Only a positive id means the membership took effect; a reply id of 0 leaves the stored
		// guild id and name as they were.
		if (0 < _outputParam._guildId)
		{
			Global.Instance._GameData._guildId = _outputParam._guildId;
			Global.Instance._GameData._guildName = _outputParam._guildName;
		}

		PopupGuildDetail popup = PopupManager.Instance.GetPopupScript<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		if (popup != null)
		{
			popup.RequestInformation();
		}

		return _outputParam;
	}
	#endregion
}
