/*
 * Starts an expedition by matching. Req sends the request count. On success, Ack stores the new
 * gold and action points and marks the expedition type. It then chains a WWWGetWorldUser request
 * for step 1 of the matched user's world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionMatchingParamInput : WWWParamInput
{
	/// <summary>
	/// Sent as is; Ack does not read it back.
	/// </summary>
	public int _reqCount;
}

public class ExpeditionMatchingParamOutput : WWWParamOutput
{
	public int _otherUserId;
	public long _gold;
	public short _actionPoint;
}

/// <summary>
/// Finds a user to visit on an expedition (paid with gold and action points); the world of that
/// user is then loaded step by step.
/// </summary>
public class WWWExpeditionMatching : WWWData
{
	private string _baseURL = "content/expedition/expeditionMatching/";

	public ExpeditionMatchingParamInput _inputParam = new ExpeditionMatchingParamInput();
	public ExpeditionMatchingParamOutput _outputParam = new ExpeditionMatchingParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionMatchingParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			// On failure the interaction wait popup is closed here, because no follow-up request
			// is started.
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		// Set before the chained request, which carries the same type as a byte.
		Global.Instance._GameData._expeditionInfo._type = ExpeditionInfo.eType.expedition;

		WWWGetWorldUser www = WebConnector.Instance.Add<WWWGetWorldUser>();
		www._inputParam._otherUserId = _outputParam._otherUserId;
		www._inputParam._step = 1;
		www._inputParam._type = (byte)ExpeditionInfo.eType.expedition;
		www.Req();

		return _outputParam;
	}
}
