/*
 * Asks the server to enlarge the monster storage. On success it copies the returned cash, event
 * cash and new storage maximum into the global game data and refreshes the money display. If the
 * monster popup is open, it then reinitialises that popup's monster list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendMonsterStorageParamInput : WWWParamInput
{
}

public class ExtendMonsterStorageParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public short _monsterStorageMax;
}

/// <summary>
/// Buys more monster storage with cash.
/// </summary>
public class WWWExtendMonsterStorage : WWWData
{
	private string _baseURL = "content/monster/extendMonsterStorage/";

	public ExtendMonsterStorageParamInput _inputParam = new ExtendMonsterStorageParamInput();
	public ExtendMonsterStorageParamOutput _outputParam = new ExtendMonsterStorageParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendMonsterStorageParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// All three values come from the reply and overwrite the local ones; a failed reply leaves
		// them unchanged.
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._monsterStorageMax = _outputParam._monsterStorageMax;
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupMonster info = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if (info != null)
		{
			// The list is reinitialised through initList with both arguments false, after
			// _monsterStorageMax holds the new value.
			info.getMonsterList().initList(false, false);
		}

		return _outputParam;
	}
}
