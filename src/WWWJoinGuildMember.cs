/*
 * Sends the guild's decision on a pending join request and refreshes the new-member list. Req
 * fills in the caller's user id and builds the web format with Ack as its callback before the base
 * sends it. Ack parses the reply and, on success only, asks an open new-member popup to request
 * its list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class JoinGuildMemberParamInput : WWWParamInput
{
	public int _guildMemberUserId;
	/// <summary>
	/// True accepts the user named by _guildMemberUserId; false turns the request down.
	/// </summary>
	public bool _isAccept;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class JoinGuildMemberParamOutput : WWWParamOutput
{
}

/// <summary>
/// Accepts or turns down a user who asked to join the guild.
/// </summary>
public class WWWJoinGuildMember : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/joinGuildMember/";

	public JoinGuildMemberParamInput _inputParam = new JoinGuildMemberParamInput();
	public JoinGuildMemberParamOutput _outputParam = new JoinGuildMemberParamOutput();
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
		_outputParam = JsonUtility.FromJson<JoinGuildMemberParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The reply carries no data, so the popup reloads its list from the server to show the
		// decision.
		PopupGuildNewMember popup = PopupManager.Instance.GetPopupScript<PopupGuildNewMember>(PopupManager.PopupType.GuildNewMember);
		if (popup != null)
		{
			popup.RequestList();
		}

		return _outputParam;
	}
	#endregion
}
