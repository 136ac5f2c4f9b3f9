using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class IntergrationParamInput : WWWParamInput
{
	public int _requestType; // who asked: 0 the option popup, 1 the friends popup, 2 the game services menu
	public byte _loginType; // ConnectParamInput.LoginType of the platform
	public string _platformId = string.Empty;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class IntergrationParamOutput : WWWParamOutput
{
	public string _baseKey = string.Empty; // the user already linked to the platform account
}

/// <summary>
/// Links the user to a platform account. The asker also gets the "already linked" answers.
/// </summary>
public class WWWIntergration : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/intergration/";

	public IntergrationParamInput _inputParam = new IntergrationParamInput();
	public IntergrationParamOutput _outputParam = new IntergrationParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._loginType = (byte)Global.Instance._intergrationType;
		_inputParam._platformId = Global.Instance._intergrationID;
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<IntergrationParamOutput>(response);

		// "Already linked" is an answer for the asker, not a failure.
		bool isAlready = _outputParam._result == STATE.STATE_ALREADY_PLATFORM_INTERGRATION
			|| _outputParam._result == STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF;

		if (_outputParam._result != STATE.STATE_SUCCESS && isAlready == false)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		if (_inputParam._requestType == 0)
		{
			PopupOption popup = PopupManager.Instance.GetPopupScript<PopupOption>(PopupManager.PopupType.Option);
			if (popup != null)
			{
				popup.IntergrationAck(_outputParam);
			}
		}
		else if (_inputParam._requestType == 1)
		{
			PopupFriends popup = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
			if (popup != null)
			{
				popup.IntergrationAck(_outputParam);
			}
		}
		else
		{
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if (worldScene != null)
			{
				worldScene._globalMenu.IntergrationAck(_outputParam);
			}
		}

		// Handled: the request itself went through.
		_outputParam._result = STATE.STATE_SUCCESS;
		return _outputParam;
	}
	#endregion
}
