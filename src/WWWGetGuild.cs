/*
 * Searches for guilds and shows the results in the guild search popup. Req fills only the user id,
 * so the caller sets _search and _countPerPage before calling it. Ack parses the reply and stops
 * on failure. If the search popup is open, Ack hands it the whole output.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildParamInput : WWWParamInput
{
	public string _search;
	public int _countPerPage;
}

public class GetGuildParamOutput : WWWParamOutput
{
	public string _search;
	public int _countPerPage;
	public List<GetGuildPramOutPutData> _listData = new List<GetGuildPramOutPutData>();
}

[System.Serializable]
public class GetGuildPramOutPutData
{
	public int _guildId;
	public string _guildName;
	public byte _joinWay;
	public int _nationId;
	public short _member;
	public int _medal;
	public string _desc;
	public string _notice;
	public long _accumMedal;

	/// <summary>
	/// Copies all nine fields from copy into this object. Strings share references, which is enough
	/// because strings are immutable.
	/// </summary>
	public void Copy(GetGuildPramOutPutData copy)
	{
		_guildId = copy._guildId;
		_guildName = copy._guildName;
		_joinWay = copy._joinWay;
		_nationId = copy._nationId;
		_member = copy._member;
		_medal = copy._medal;
		_desc = copy._desc;
		_notice = copy._notice;
		_accumMedal = copy._accumMedal;
	}
}

public class WWWGetGuild : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuild/";

	public GetGuildParamInput _inputParam = new GetGuildParamInput();
	public GetGuildParamOutput _outputParam = new GetGuildParamOutput();

    public WWWGetGuild()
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
		_outputParam = JsonUtility.FromJson<GetGuildParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		GameObject pObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildSearch);
		if (null != pObject)
		{
			// The popup receives the whole output, including the _search and _countPerPage values
			// read from the reply.
			PopupGuildSearch content = pObject.GetComponent<PopupGuildSearch>();
			content.UpdateList(_outputParam);
		}

		return _outputParam;
	}
}
