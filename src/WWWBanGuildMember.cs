/*
 * Removes a member from the player's guild on the server. On success, it asks the guild detail
 * popup, if open, to request its information again. Req only adds the user id, so the guild id and
 * the member's idx and user id must be set by the caller.
 */
using UnityEngine;

public class WWWBanGuildMember : WWWData
{
	string						_baseURL							= "content/guild/banGuildMember/";

	public BanGuildMemberParamInput	_inputParam						= new BanGuildMemberParamInput();
	public BanGuildMemberParamOutput _outputParam					= new BanGuildMemberParamOutput();

	public override void Req()
	{
		_inputParam._userId												= Global.Instance._GameData._userId;

		_webFormat														= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam													= JsonUtility.FromJson<BanGuildMemberParamOutput>(response);

		#region response error check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion
		
		GameObject popupGuild					= PopupManager.Instance.GetPopup(PopupManager.PopupType.GuildDetail);
		if(null != popupGuild)
		{
			PopupGuildDetail						script	= popupGuild.GetComponent<PopupGuildDetail>();
			// The reply's own fields are not copied into local state. This popup call is the only
			// effect of a successful ban.
			script.RequestInformation();
		} // end if
		
		return _outputParam;
	} // end WWWParamOutput Ack(string response)
} // end public class WWWBanGuildMember : WWWData
