/*
 * Sends a guild vote proposal of the given type and, on success, turns the returned vote's
 * millisecond time into a DateTime before passing it on. The open guild popup gets the vote data
 * and the vote flag, and the open guild detail popup asks for its information again. Each popup is
 * reached only if PopupManager returns it. A non-success result is logged and returned before any
 * popup is touched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GuildVoteProposeParamInput : WWWParamInput
{
	public byte _type; // GuildVoteParamInput.eType
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GuildVoteProposeParamOutput : WWWParamOutput
{
	public bool _isVote;
	public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
}

/// <summary>
/// Proposes a guild vote (a change of guild master).
/// </summary>
public class WWWGuildVotePropose : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/guildVotePropose/";

	public GuildVoteProposeParamInput _inputParam = new GuildVoteProposeParamInput();
	public GuildVoteProposeParamOutput _outputParam = new GuildVoteProposeParamOutput();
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
		_outputParam = JsonUtility.FromJson<GuildVoteProposeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Any value below 1 gives new DateTime(), meaning none was set. Otherwise the value is
		// read as milliseconds after 1970-01-01, so 1500 gives that day at 00:00:01.5.
		_outputParam._voteData._proposerTime = _outputParam._voteData._proposerTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._voteData._proposerTimeDouble);

		// The conversion above runs first, so the popups always receive a filled _proposerTime.
		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (popup != null)
		{
			popup.UpdateVote(_outputParam._voteData, _outputParam._isVote);
		}

		PopupGuildDetail detail = PopupManager.Instance.GetPopupScript<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		if (detail != null)
		{
			detail.RequestInformation();
		}

		return _outputParam;
	}
	#endregion
}
