/*
 * Sends one auction sale, or a buy order when _BUY is set, and applies the server's answer to
 * local data and open popups. Req puts the user id on the input and queues the request with Ack as
 * callback. On success Ack overwrites gold and the auction action point with its refresh time,
 * passes the changed items to the inventory, then refreshes the item-info and auction popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SellAuctionParamInput : WWWParamInput
{
	public bool _BUY;
	public long _itemIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
	public long _itemCount;
	public long _itemPrice;		// of the whole count
}

public class SellAuctionParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public short _auctionActionPoint;
	/// <summary>
	/// Raw time value; Ack turns it into a DateTime with Inventory.ToDateTime.
	/// </summary>
	public double _auctionActionPointUpdateTimeDouble;
}

/// <summary>
/// Puts an item up at the auction (or, with _BUY, fills a buy order) for the price and count chosen;
/// the item leaves the inventory and the auction popup lists it.
/// </summary>
public class WWWSellAuction : WWWData
{
	private string _baseURL = "content/auction/sellAuction/";

	public SellAuctionParamInput _inputParam = new SellAuctionParamInput();
	public SellAuctionParamOutput _outputParam = new SellAuctionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<SellAuctionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold and action point are assigned from the server's totals, not added to, so a repeated
		// answer leaves the same state.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._auctionActionPoint = _outputParam._auctionActionPoint;
		Global.Instance._GameData._auctionActionPointUpdateTime = Inventory.ToDateTime(_outputParam._auctionActionPointUpdateTimeDouble);

		// GetPopupScript gives null for a popup that is not found, and that popup is skipped.
		PopupItemInfo info = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		if (null != info)
		{
			info.UpdateItemList();
		}

		PopupAuction popup = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		if (null != popup)
		{
			popup.UpdateMoney();
			popup.RequestUpdateList();
		}

		return _outputParam;
	}
}
