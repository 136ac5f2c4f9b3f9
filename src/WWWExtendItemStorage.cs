/*
 * Asks the server to enlarge the item storage. On success it copies the returned cash, event cash
 * and new storage maximum into the global game data, refreshes the money display, and redraws the
 * item list if that popup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendItemStorageParamInput : WWWParamInput
{
}

public class ExtendItemStorageParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public short _itemStorageMax;
}

/// <summary>
/// Buys more item storage with cash.
/// </summary>
public class WWWExtendItemStorage : WWWData
{
	private string _baseURL = "content/item/extendItemStorage/";

	public ExtendItemStorageParamInput _inputParam = new ExtendItemStorageParamInput();
	public ExtendItemStorageParamOutput _outputParam = new ExtendItemStorageParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendItemStorageParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The server's balances overwrite the local ones; the client does no price arithmetic
		// here.
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._itemStorageMax = _outputParam._itemStorageMax;
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupItemInfo info = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		if (info != null)
		{
			// Runs after _itemStorageMax is set, so the list is rebuilt with the new maximum.
			info.UpdateItemList();
		}

		return _outputParam;
	}
}
