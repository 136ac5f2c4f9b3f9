/*
 * Sends a leave-guild request and, on success, clears the local guild membership. Req stamps the
 * user id and builds the web format with Ack as its callback before the base WWWData send. Ack
 * parses the reply and logs and returns on failure; otherwise it resets the stored guild id to 0
 * and the name to empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class LeaveGuildMemberParamInput : WWWParamInput
{
	public int _guildId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class LeaveGuildMemberParamOutput : WWWParamOutput
{
}

/// <summary>
/// Leaves the guild.
/// </summary>
public class WWWLeaveGuildMember : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/leaveGuildMember/";

	public LeaveGuildMemberParamInput _inputParam = new LeaveGuildMemberParamInput();
	public LeaveGuildMemberParamOutput _outputParam = new LeaveGuildMemberParamOutput();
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
		_outputParam = JsonUtility.FromJson<LeaveGuildMemberParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._guildId = 0;
		Global.Instance._GameData._guildName = string.Empty;

		// Both guild popups are closed, detail first, because they show a guild the user no longer
		// belongs to.
		PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail);
		PopupManager.Instance.Close(PopupManager.PopupType.Guild);

		return _outputParam;
	}
	#endregion
}
