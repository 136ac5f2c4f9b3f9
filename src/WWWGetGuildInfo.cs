/*
 * Loads a guild's details, its boss kill history and its current vote, and sends them to the guild
 * screens that are open. Req fills only the user id, so _guildId and _isOpenVote come from the
 * caller. Ack stops on failure. It converts the kill and vote times from milliseconds to DateTime.
 * The detail popup then gets the whole output. The guild popup gets the info, position, rank, kill
 * list and vote. A popup that is not open is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildInfoParamInput : WWWParamInput
{
	public int _guildId;
	public bool _isOpenVote;
}

public class GetGuildInfoParamOutput : WWWParamOutput
{
	public int _guildId;
	public byte _position;
	public int _newMemberCount;
	public int _rank;
	public bool _isVote;
	public GetGuildPramOutPutData _data = new GetGuildPramOutPutData();
	public List<GetGuildBossKillPramOutPutData> _listData = new List<GetGuildBossKillPramOutPutData>();
	public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
}

[System.Serializable]
public class GetGuildBossKillPramOutPutData
{
	public long _idx;
	public long _bossIdx;
	public int _guildId;
	public int _monsterId;
	public int _medal;
	public DateTime _killTime;
	/// <summary>
	/// JsonUtility fills this double from the reply; _killTime is worked out from it in Ack.
	/// </summary>
	public double _killTimeDouble;
}

[System.Serializable]
public class GetGuildVotePramOutPutData
{
	public int _guildId;
	public byte _type;
	public int _proposerUserId;
	public string _proposerUserName;
	public short _agreeCount;
	public short _agreeLimit;
	public DateTime _proposerTime;
	public double _proposerTimeDouble;
	public int _ownerUserId;
	public string _ownerUserName;
	public short _voteCount;
	public short _memberCount;
}

public class WWWGetGuildInfo : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuildInfo/";

	public GetGuildInfoParamInput _inputParam = new GetGuildInfoParamInput();
	public GetGuildInfoParamOutput _outputParam = new GetGuildInfoParamOutput();

    public WWWGetGuildInfo()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
        base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGuildInfoParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		for (int i = 0; i < _outputParam._listData.Count; i++)
		{
			// Values below 1 become DateTime.MinValue. Other values are milliseconds after
			// 1970-01-01, so 1500 gives 00:00:01.5 on that day.
			_outputParam._listData[i]._killTime = (1 > _outputParam._listData[i]._killTimeDouble) ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._listData[i]._killTimeDouble);
		}

		// The vote time is converted even when no vote exists; a time of 0 then gives
		// DateTime.MinValue.
		_outputParam._voteData._proposerTime = (1 > _outputParam._voteData._proposerTimeDouble) ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._voteData._proposerTimeDouble);

		GameObject pObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
		if (null != pObject)
		{
			PopupGuildDetail content = pObject.GetComponent<PopupGuildDetail>();
			content.UpdateInformation(_outputParam);
		}

		pObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild);
		if (null != pObject)
		{
			PopupGuild content = pObject.GetComponent<PopupGuild>();
			// The byte position becomes decimal text and goes through Enum.Parse. A numeric string
			// with no named member still parses, so 7 becomes (ePosition)7.
			content.UpdateInformation(_outputParam._data, (PopupGuildDetail.ePosition)Enum.Parse(typeof(PopupGuildDetail.ePosition), _outputParam._position.ToString()));
			content.UpdateRank(_outputParam._rank);
			content.UpdateListBossKill(_outputParam._listData);
			content.UpdateVote(_outputParam._voteData, _outputParam._isVote);

			// The vote view is opened after UpdateVote, so it shows the data set just above.
			if (_inputParam._isOpenVote)
			{
				content.OnUpdateVote();
			}
		}

		return _outputParam;
	}
}
