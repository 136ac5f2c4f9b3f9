/*
 * Asks the server to enlarge the character storage. On success it copies the returned cash, event
 * cash and new storage maximum into the global game data, refreshes the money display, and redraws
 * the character list if that popup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendCharacterStorageParamInput : WWWParamInput
{
}

public class ExtendCharacterStorageParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public short _characterStorageMax;
}

/// <summary>
/// Buys more character storage with cash.
/// </summary>
public class WWWExtendCharacterStorage : WWWData
{
	private string _baseURL = "content/character/extendCharacterStorage/";

	public ExtendCharacterStorageParamInput _inputParam = new ExtendCharacterStorageParamInput();
	public ExtendCharacterStorageParamOutput _outputParam = new ExtendCharacterStorageParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendCharacterStorageParamOutput>(response);

		// On failure no local value changes; the caller still receives the reply with its result
		// code.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The server's balances overwrite the local ones, so no price is computed or subtracted on
		// the client.
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._characterStorageMax = _outputParam._characterStorageMax;
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupCharacterInfo info = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (info != null)
		{
			// Redrawn after _characterStorageMax is set, so the list is built against the new
			// maximum.
			info.UpdateCharacterList();
		}

		return _outputParam;
	}
}
