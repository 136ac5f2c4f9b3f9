/*
 * Looks up the player's guild id and name, stores them in the global game data, then opens at most
 * one popup. The PvP ranking popup opens when ranking data exists and the PvP popup is open. If
 * not, the guild popup opens when the id is above 0, and Guild_Join progress is sent. If not, the
 * guild search popup opens when _isOpenGuild is set.
 */
using UnityEngine;

public class GetGuildIdParamInput : WWWParamInput
{
	public bool _isOpenGuild;
}

public class GetGuildIdParamOutput : WWWParamOutput
{
	public int _guildId;
	public string _guildName;
}

public class WWWGetGuildId : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuildId/";

	public GetGuildIdParamInput _inputParam = new GetGuildIdParamInput();
	public GetGuildIdParamOutput _outputParam = new GetGuildIdParamOutput();
	
    public WWWGetGuildId()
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
		_outputParam = JsonUtility.FromJson<GetGuildIdParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._guildId = _outputParam._guildId;
		Global.Instance._GameData._guildName = _outputParam._guildName;

		// guild가 없으면 PopupGuildSearch 로 이동
		if (PopupPvpRanking._listData != null && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Pvp))
		{
			var objPopup = PopupManager.Instance.Show<PopupPvpRanking>(PopupManager.PopupType.PvpRanking, Define.PopupAnimation.Open, true);
			objPopup.InitPopup();
		}
		else if (0 < Global.Instance._GameData._guildId)
		{
			var objPopup = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
			objPopup.InitPopup(Global.Instance._GameData._guildId);

			WWWMissionProgress.SendProgress(DesignMission.Condition.Guild_Join, 1, true);
		}
		else if (_inputParam._isOpenGuild)
		{
			var objPopup = PopupManager.Instance.Show<PopupGuildSearch>(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Open, true);
			objPopup.InitPopup();
		}

		return _outputParam;
	}
}
