/*
 * Uses an item for the current user and applies the reply. Req fills the user id and registers
 * Ack. On success, Ack applies the returned item list. If the reply names a user, it stores that
 * name and tells an open name input popup that the change worked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UseItemParamInput : WWWParamInput
{
	public Item _useItem;
	public int _count;
	public string _userName = string.Empty; // for a rename item
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UseItemParamOutput : WWWParamOutput
{
	public string _userName = string.Empty;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Uses an item.
/// </summary>
public class WWWUseItem : WWWData
{
	#region [Field]
	private string _baseURL = "content/item/useItem/";

	public UseItemParamInput _inputParam = new UseItemParamInput();
	public UseItemParamOutput _outputParam = new UseItemParamOutput();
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
		_outputParam = JsonUtility.FromJson<UseItemParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// IsNullOrEmpty covers a name that is missing or blank, so only a reply that carries a
		// name renames the user; other items leave _userName as it was.
		if (string.IsNullOrEmpty(_outputParam._userName) == false)
		{
			// Set before ChangeSuccess, so the popup runs with the new name already stored.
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
