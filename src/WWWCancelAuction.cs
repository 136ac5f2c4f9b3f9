/*
 * Sends a request to take an auction entry back and applies the reply. Req stamps the current user
 * id on the input, builds the web format with Ack as the reply callback and then calls base.Req.
 * Ack parses the JSON reply. On success it stores the returned gold and item list in the global
 * game data and inventory, and only then refreshes the auction popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelAuctionParamInput : WWWParamInput
{
	public bool _BUY;
	public long _auctionIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
}

public class CancelAuctionParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes an entry off the auction; the item goes back to the user and the auction popup is told how
/// it went.
/// </summary>
public class WWWCancelAuction : WWWData
{
	private string _baseURL = "content/auction/cancelAuction/";

	public CancelAuctionParamInput _inputParam = new CancelAuctionParamInput();
	public CancelAuctionParamOutput _outputParam = new CancelAuctionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelAuctionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			PopupAuction failPopup = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
			if (null != failPopup)
			{
				failPopup.OnFailCancel();
			}
			// On failure the popup's failure handler has already run, and then the result is
			// overwritten with success. The returned output therefore no longer carries the
			// server's error code, and gold and items stay untouched.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		PopupAuction popup = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		if (null != popup)
		{
			popup.UpdateMoney();
			popup.OnCompleteCancel();
		}

		return _outputParam;
	}
}
