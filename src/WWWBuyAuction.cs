/*
 * Sends an auction purchase and tells the auction popup how it went. On STATE_SUCCESS, Ack stores
 * gold, cash, event cash and items, then has the popup refresh its money and cash and complete the
 * buy. On failure it calls the popup's fail handler and returns without changing any money or
 * items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyAuctionParamInput : WWWParamInput
{
	public bool _BUY;
	public long _auctionIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
}

public class BuyAuctionParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Buys an auction entry (or, with _BUY, settles a sold one); the auction popup is told how it
/// went.
/// </summary>
public class WWWBuyAuction : WWWData
{
	private string _baseURL = "content/auction/buyAuction/";

	public BuyAuctionParamInput _inputParam = new BuyAuctionParamInput();
	public BuyAuctionParamOutput _outputParam = new BuyAuctionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuyAuctionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			// If no auction popup is found, the failure is still marked as handled below.
			PopupAuction failPopup = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
			if (null != failPopup)
			{
				failPopup.OnFailBuy();
			}
			// Handled here: the entry is gone or changed, which the popup shows.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		PopupAuction popup = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		if (null != popup)
		{
			// These are called only after the new amounts have been stored in the global game
			// data.
			popup.UpdateMoney();
			popup.UpdateCash();
			popup.OnCompleteBuy();
		}

		return _outputParam;
	}
}
