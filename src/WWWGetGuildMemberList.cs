/*
 * Fetches a guild's member list, which needs _guildId set before Req. On success Ack turns each
 * member's last logout time from milliseconds into DateTime and passes the output to the guild
 * detail popup if it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildMemberListParamInput : WWWParamInput
{
	public int _guildId;
}

public class GetGuildMemberListParamOutput : WWWParamOutput
{
	public int _guildId;
	public List<GetGuildMemberPramOutPutData> _listData = new List<GetGuildMemberPramOutPutData>();
}

[System.Serializable]
public class GetGuildMemberPramOutPutData
{
	public long _idx;
	public int _userId;
	public byte _position;
	public string _userName;
	public int _honor;
	public int _guildMedal;
	public DateTime _lastLogoutTime;
	/// <summary>
	/// JsonUtility fills this double; _lastLogoutTime is worked out from it in Ack.
	/// </summary>
	public double _lastLogoutTimeDouble;
}

/// <summary>
/// Loads the members of a guild.
/// </summary>
public class WWWGetGuildMemberList : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/getGuildMemberList/";

	public GetGuildMemberListParamInput _inputParam = new GetGuildMemberListParamInput();
	public GetGuildMemberListParamOutput _outputParam = new GetGuildMemberListParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetGuildMemberListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GetGuildMemberPramOutPutData member in _outputParam._listData)
		{
			// Values below 1 give new DateTime(), which equals DateTime.MinValue. Other values are
			// milliseconds after 1970-01-01, so 3600000 gives 01:00 on that day.
			member._lastLogoutTime = member._lastLogoutTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(member._lastLogoutTimeDouble);
		}

		PopupGuildDetail popup = PopupManager.Instance.GetPopupScript<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		if (popup != null)
		{
			// The popup gets the whole output after all logout times are converted.
			popup.UpdateList(_outputParam);
		}

		return _outputParam;
	}
	#endregion
}
