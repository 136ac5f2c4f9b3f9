/*
 * Sends the user's agree or disagree vote along with a vote type. On success, Ack converts the
 * proposer time, closes the vote popup and passes the updated vote data and vote flag to the guild
 * popup if it is open.
 */
using UnityEngine;

public class GuildVoteParamInput : WWWParamInput
{
	public enum eType
	{
		none = 0,
		guildMasterChange,
		size,
	}
	/// <summary>
	/// Carries a GuildVoteParamInput.eType value cast to byte, where guildMasterChange is 1.
	/// </summary>
	public byte _type;
	public bool _isAgree;
}

public class GuildVoteParamOutput : WWWParamOutput
{
	public bool _isVote;
	public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
}

/// <summary>
/// Casts the user's vote.
/// </summary>
public class WWWGuildVote : WWWData
{
	#region [Field]
	private string _baseURL = "content/guild/guildVote/";

	public GuildVoteParamInput _inputParam = new GuildVoteParamInput();
	public GuildVoteParamOutput _outputParam = new GuildVoteParamOutput();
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
		_outputParam = JsonUtility.FromJson<GuildVoteParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Milliseconds since 1970, with values below 1 giving the default DateTime; converted
		// before the guild popup receives the data.
		_outputParam._voteData._proposerTime = _outputParam._voteData._proposerTimeDouble < 1 ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._voteData._proposerTimeDouble);

		PopupManager.Instance.Close(PopupManager.PopupType.GuildVote);

		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (popup != null)
		{
			popup.UpdateVote(_outputParam._voteData, _outputParam._isVote);
		}

		return _outputParam;
	}
	#endregion
}
