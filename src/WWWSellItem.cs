/*
 * Sells a count of one item for gold and applies the reply. Req puts the user id on the input and
 * queues the request with Ack as callback. On success Ack sets gold, passes the returned changed
 * items to the inventory's changeItemListData and refreshes the money display. It then reloads the
 * item lists of the sell and item-info popups where they are open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class SellItemParamInput : WWWParamInput
{
	public long _itemIdx;
	/// <summary>
	/// How many of the item to sell.
	/// </summary>
	public long _count;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class SellItemParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>(); // the items changed (a count of 0 is sold out)
}

/// <summary>
/// Sells an item for gold.
/// </summary>
public class WWWSellItem : WWWData
{
	#region [Field]
	private string _baseURL = "content/item/sellItem/";

	public SellItemParamInput _inputParam = new SellItemParamInput();
	public SellItemParamOutput _outputParam = new SellItemParamOutput();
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
		_outputParam = JsonUtility.FromJson<SellItemParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold and inventory are updated before the popups refresh, so any list they rebuild reads
		// the new data.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupItemSell popup = PopupManager.Instance.GetPopupScript<PopupItemSell>(PopupManager.PopupType.ItemSell);
		if (popup != null)
		{
			popup.UpdateItemList();
		}

		PopupItemInfo info = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		if (info != null)
		{
			info.UpdateItemList();
		}

		return _outputParam;
	}
	#endregion
}
