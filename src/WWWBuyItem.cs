/*
 * Sends a shop purchase and applies the reply. The caller fills _shopId and, for a store purchase,
 * the platform and the receipt in _iap; Req adds the user id. On STATE_SUCCESS, Ack stores gold,
 * cash, event cash, action points, items and any buy counts, then refreshes the money shown by the
 * scene and by the shop popup. On failure it logs and returns with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyItemParamInput : WWWParamInput
{
	public int _shopId;
	public ePlatform _ePlatForm = ePlatform.none;
	public IAPData _iap = new IAPData();

	public enum ePlatform
	{
		/// <summary>
		/// JsonUtility writes this enum as its integer: none is 0, aos is 1 and ios is 2.
		/// </summary>
		none = 0,
		aos,
		ios,
	}

	// The store purchase that pays for the product.
	[Serializable]
	public class IAPData
	{
		public string _productId = string.Empty;
		public string _strReceipt = string.Empty;
	}
}

public class BuyItemParamOutput : WWWParamOutput
{
	public int _shopId;
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _actionPoint;
	public List<Item> _itemList = new List<Item>();
	public List<GetShopBuyCountData> _buyCountList = new List<GetShopBuyCountData>();
}

/// <summary>
/// Buys a shop product, paid in game money or, for a store purchase, with its receipt, which the
/// server checks; the money and items come back.
/// </summary>
public class WWWBuyItem : WWWData
{
	private string _baseURL = "content/shop/buyItem/";

	public BuyItemParamInput _inputParam = new BuyItemParamInput();
	public BuyItemParamOutput _outputParam = new BuyItemParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuyItemParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// An empty buy count list is skipped, so the inventory keeps the counts it already holds
		// instead of being handed an empty list.
		if (0 < _outputParam._buyCountList.Count)
		{
			Global.Instance.GetInventory().setShopBuyCountListData(_outputParam._buyCountList);
		}
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupShop popup = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
		if (null != popup)
		{
			popup.UpdateMoneyInfo();
		}

		return _outputParam;
	}
}
