/*
 * Loads the guild medal ranking for one week and passes it to the ranking popup. Req fills only
 * the user id, so the week and guild id come from the caller. Ack looks up the popup before it
 * checks the result, so the popup is reached on failure as well as on success.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildMedalRankingParamInput : WWWParamInput
{
	public int _weekofyear;
	public int _guildId;
}

public class GetGuildMedalRankingParamOutput : WWWParamOutput
{
	public int _weekofyear;
	public int _guildId;
	public List<GetGuildMedalRankingPramOutPutData> _ranking = new List<GetGuildMedalRankingPramOutPutData>();
}

[System.Serializable]
public class GetGuildMedalRankingPramOutPutData
{
	public int _rank;
	public int _guildId;
	public string _guildName;
	public int _nationId;
	public short _member;
	public long _medal;
}

public class WWWGetGuildMedalRanking : WWWData
{
	// base url
	private string _baseURL = "content/rank/getGuildMedalRanking/";
 
	public GetGuildMedalRankingParamInput _inputParam = new GetGuildMedalRankingParamInput();
	public GetGuildMedalRankingParamOutput _outputParam = new GetGuildMedalRankingParamOutput();

    public WWWGetGuildMedalRanking()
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
		_outputParam = JsonUtility.FromJson<GetGuildMedalRankingParamOutput>(response);

		PopupGuildRanking rankingPopup = PopupManager.Instance.GetPopupScript<PopupGuildRanking>(PopupManager.PopupType.GuildRanking);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			// On failure the popup gets ResetBlock instead of UpdateList.
			if (null != rankingPopup)
			{
				rankingPopup.ResetBlock();
			}

			Log.Error("response content error");
			return _outputParam;
		}

		if (null != rankingPopup)
		{
			rankingPopup.UpdateList(_outputParam._ranking);
		}

        return _outputParam;
    }
}
