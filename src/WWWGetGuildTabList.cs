/*
 * Loads either the chat or the boss list of a guild popup tab. On success Ack converts the
 * millisecond timestamps in both lists to DateTime values. If the guild popup is open, it hands
 * the popup the boss list when the requested tab was the boss tab, and otherwise the chat list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetGuildTabListParamInput : WWWParamInput
{
	public int _guildId;
	public byte _tab; // PopupGuild.eTab
	public long _lastChatIdx; // only chat newer than this is sent
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetGuildTabListParamOutput : WWWParamOutput
{
	/// <summary>
	/// The tab echoed back by the server; Ack routes by the tab it sent, not by this field.
	/// </summary>
	public byte _tab;
	public List<GetGuildTabChatPramOutPutData> _chatList = new List<GetGuildTabChatPramOutPutData>();
	public List<GetGuildTabBossPramOutPutData> _bossList = new List<GetGuildTabBossPramOutPutData>();
}

[System.Serializable]
public class GetGuildTabChatPramOutPutData
{
	public long _idx;
	public byte _type;
	public int _userId;
	public string _userName;
	public string _chat;
	public DateTime _addTime; // made from _addTimeDouble
	public double _addTimeDouble;
}

/// <summary>
/// A guild boss found by a member.
/// </summary>
[System.Serializable]
public class GetGuildTabBossPramOutPutData
{
	public long _idx;
	public int _monsterId;
	public long _hp;
	public int _userId; // the finder
	public string _userName;
	public short _helpCount;
	public short _myHelpCount;
	public DateTime _killLimit; // made from _killLimitDouble
	public double _killLimitDouble;
}

/// <summary>
/// Loads the chat or the boss list of the guild popup's tab.
/// </summary>
public class WWWGetGuildTabList : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/getGuildTabList/";

	public GetGuildTabListParamInput _inputParam = new GetGuildTabListParamInput();
	public GetGuildTabListParamOutput _outputParam = new GetGuildTabListParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetGuildTabListParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GetGuildTabChatPramOutPutData chat in _outputParam._chatList)
		{
			// A value below 1 becomes the default DateTime (year 1); otherwise it counts as
			// milliseconds since 1970-01-01, so 60000 gives 1970-01-01 00:01.
			chat._addTime = chat._addTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(chat._addTimeDouble);
		}
		foreach (GetGuildTabBossPramOutPutData boss in _outputParam._bossList)
		{
			// The same conversion as for chat; the boss list is converted even when the chat tab
			// was asked for, which on an empty list does nothing.
			boss._killLimit = boss._killLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(boss._killLimitDouble);
		}

		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (popup != null)
		{
			// Any tab other than boss is treated as chat.
			if (_inputParam._tab == (byte)PopupGuild.eTab.boss)
			{
				popup.UpdateListBoss(_outputParam._bossList);
			}
			else
			{
				// The last chat index sent is passed along, so the popup gets only the messages
				// newer than it has.
				popup.UpdateListChat(_outputParam._chatList, _inputParam._lastChatIdx);
			}
		}

		return _outputParam;
	}
	#endregion
}
