/*
 * Claims storage (mail box) entries and applies the reply. Gold, cash, event cash and item changes
 * go into global game data, each received entry is removed from the inventory, and the new-storage
 * state is checked again. A reply that carries a user name means a rename took effect: the stored
 * name is updated and an open name-input popup is told it succeeded. A failed result is logged and
 * changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class RecvStorageParamInput : WWWParamInput
{
	public List<Storage> _listData = new List<Storage>();
	public string _userName = string.Empty; // a rename ticket received with a new name
	public long _chooseValue; // a choice entry: what the player chose (PopupMail.checkRequestChoose)
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class RecvStorageParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public string _userName = string.Empty;
	public List<long> _recvIdxList = new List<long>(); // the storage entries received
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Receives entries of the storage (mail box).
/// </summary>
public class WWWRecvStorage : WWWData
{
	#region [Field]
	private string _baseURL = "content/storage/recvStorage/";

	public RecvStorageParamInput _inputParam = new RecvStorageParamInput();
	public RecvStorageParamOutput _outputParam = new RecvStorageParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<RecvStorageParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		foreach (long idx in _outputParam._recvIdxList)
		{
			// Entries are removed by the idx list in the reply, not the input list, so an entry
			// the server did not return stays in storage.
			Global.Instance._GameData._inventory.RemoveStorage(idx);
		}
		// This runs after every removal, so it sees the final storage list.
		Global.Instance._GameData._inventory.CheckNewStorage();

		// A null or empty name in the reply means no rename, and the current name is kept.
		if (string.IsNullOrEmpty(_outputParam._userName) == false)
		{
			Global.Instance._GameData._userName = _outputParam._userName;
			PopupNameInput popup = PopupManager.Instance.GetPopupScript<PopupNameInput>(PopupManager.PopupType.NameInput);
			if (popup != null)
			{
				popup.ChangeSuccess();
			}
		}

		return _outputParam;
	}
	#endregion
}
