/*
 * Sends a new user name. On success it stores the requested name in the global game data and tells
 * the name input popup. A prohibited-name result shows a message box and is turned into a success
 * result without changing the name; any other failure logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeNameParamInput : WWWParamInput
{
	public string _userName = string.Empty;
}

public class ChangeNameParamOutput : WWWParamOutput
{
	public string _userName = string.Empty;
}

/// <summary>
/// Sets the user's name; a name with banned words is refused with a message.
/// </summary>
public class WWWChangeName : WWWData
{
	private string _baseURL = "content/account/changeName/";

	public ChangeNameParamInput _inputParam = new ChangeNameParamInput();
	public ChangeNameParamOutput _outputParam = new ChangeNameParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeNameParamOutput>(response);

		if (_outputParam._result == STATE.STATE_USERNAME_PROHIBITION)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(54863));
			// Reporting success here keeps the name unchanged, while the returned output no longer
			// carries the prohibition code.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The name is taken from the request, not from the _userName in the reply.
		Global.Instance._GameData._userName = _inputParam._userName;

		PopupNameInput popup = PopupManager.Instance.GetPopupScript<PopupNameInput>(PopupManager.PopupType.NameInput);
		if (null != popup)
		{
			popup.ChangeSuccess();
		}

		return _outputParam;
	}
}
