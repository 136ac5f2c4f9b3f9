/*
 * Sends the edited guild data and, on success, refreshes the guild UI instead of storing anything
 * locally. The guild detail popup is closed if open, and the guild popup requests its information
 * again. The reply carries nothing beyond the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeGuildParamInput : WWWParamInput
{
	/// <summary>
	/// The whole guild record is sent as input, and nothing from it is written to local state here.
	/// </summary>
	public GetGuildPramOutPutData _data = new GetGuildPramOutPutData();
}

public class ChangeGuildParamOutput : WWWParamOutput
{
}

/// <summary>
/// Saves the guild's settings (notice, introduction, join way, nation); the open guild popups are
/// refreshed.
/// </summary>
public class WWWChangeGuild : WWWData
{
	private string _baseURL = "content/guild/changeGuild/";

	public ChangeGuildParamInput _inputParam = new ChangeGuildParamInput();
	public ChangeGuildParamOutput _outputParam = new ChangeGuildParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeGuildParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		PopupGuildDetail detail = PopupManager.Instance.GetPopupScript<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		if (null != detail)
		{
			PopupManager.Instance.Close(PopupManager.PopupType.GuildDetail, Define.PopupAnimation.Close);
		}

		PopupGuild popup = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (null != popup)
		{
			popup.RequestInformation();
		}

		return _outputParam;
	}
}
