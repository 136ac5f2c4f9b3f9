/*
 * Loads the users who asked to join a guild and, on success, passes the reply to the guild
 * new-member popup if it is open. The list is not kept anywhere else, so closing the popup and
 * reopening it needs a new request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetGuildNewMemberListParamInput : WWWParamInput
{
	/// <summary>
	/// The guild whose pending joiners are listed.
	/// </summary>
	public int _guildId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetGuildNewMemberListParamOutput : WWWParamOutput
{
	public List<GetGuildNewMemberPramOutPutData> _listData = new List<GetGuildNewMemberPramOutPutData>();
}

/// <summary>
/// A user who asked to join the guild.
/// </summary>
[System.Serializable]
public class GetGuildNewMemberPramOutPutData
{
	/// <summary>
	/// The applicant's game user id, distinct from the platform ids used for friends.
	/// </summary>
	public int _userId;
	public string _userName;
	/// <summary>
	/// The applicant's honor value.
	/// </summary>
	public int _honor;
}

/// <summary>
/// Loads the users waiting to join the guild.
/// </summary>
public class WWWGetGuildNewMemberList : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/getGuildNewMemberList/";

	public GetGuildNewMemberListParamInput _inputParam = new GetGuildNewMemberListParamInput();
	public GetGuildNewMemberListParamOutput _outputParam = new GetGuildNewMemberListParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetGuildNewMemberListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupGuildNewMember popup = PopupManager.Instance.GetPopupScript<PopupGuildNewMember>(PopupManager.PopupType.GuildNewMember);
		if (popup != null)
		{
			// The whole reply is passed, so the popup reads _listData itself; an empty list still
			// reaches it.
			popup.UpdateList(_outputParam);
		}

		return _outputParam;
	}
	#endregion
}
