/*
 * Sends the new position for one guild member. On success the guild detail popup requests its
 * member list again rather than the local list being edited. The reply holds nothing but the
 * result, and a failed result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeGuildMemberPositionParamInput : WWWParamInput
{
	public int _guildMemberUserId;
	public byte _position;
}

public class ChangeGuildMemberPositionParamOutput : WWWParamOutput
{
}

/// <summary>
/// Changes a guild member's rank; the member list is fetched again.
/// </summary>
public class WWWChangeGuildMemberPosition : WWWData
{
	private string _baseURL = "content/guild/changeGuildMemberPosition/";

	public ChangeGuildMemberPositionParamInput _inputParam = new ChangeGuildMemberPositionParamInput();
	public ChangeGuildMemberPositionParamOutput _outputParam = new ChangeGuildMemberPositionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeGuildMemberPositionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupGuildDetail popup = PopupManager.Instance.GetPopupScript<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		if (null != popup)
		{
			// Nothing local is changed; the updated position is only seen after this refetch
			// returns.
			popup.RequestList();
		}

		return _outputParam;
	}
}
