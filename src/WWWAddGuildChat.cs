/*
 * Posts a guild chat message and, on success, tells the open guild popup to add the chat. Req
 * replaces prohibited words in the message before the request is built. Ack handles the server's
 * STATE_USERNAME_PROHIBITION answer by showing a message and treating it as success. Any other
 * failure is only logged.
 */
using UnityEngine;
using System;

public class WWWAddGuildChat : WWWData
{
	string						_baseURL						= "content/guild/addGuildChat/";

	public AddGuildChatParamInput	_inputParam				= new AddGuildChatParamInput();
	public AddGuildChatParamOutput	_outputParam			= new AddGuildChatParamOutput();

	public override void Req()
	{
		_inputParam._userId			= Global.Instance._GameData._userId;
		// Filtering runs before getWebFormat, so the text that is sent is the filtered one. The
		// caller must set _chat before calling Req.
		_inputParam._chat			= TableManager.Instance.ChangeProhibitedWords(_inputParam._chat);

		_webFormat					= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam				= JsonUtility.FromJson<AddGuildChatParamOutput>(response);

		#region response error check
		if(_outputParam._result == WWWData.STATE.STATE_USERNAME_PROHIBITION)
		{
			// 금지어
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			// The result is rewritten to success after the prompt, so this rejection is not
			// reported through the generic error branch.
			_outputParam._result = STATE.STATE_SUCCESS;
			
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion

		GameObject popup							= PopupManager.Instance.GetPopup(PopupManager.PopupType.Guild);
		if(null != popup)
		{
			PopupGuild popupGuild					= popup.GetComponent<PopupGuild>();
			// This assumes the Guild popup object carries a PopupGuild component.
			popupGuild.AddChat();
		} // end if

		return _outputParam;
	} // end WWWParamOutput Ack(string response)
} // end public class WWWAddGuildChat : WWWData
