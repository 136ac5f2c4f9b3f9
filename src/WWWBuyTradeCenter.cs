/*
 * Sends an order to craft _craftCount products at a trade center and applies the reply. On
 * STATE_SUCCESS, Ack stores the gold, items and trade center in the global inventory. It then
 * refreshes the trade center popup's information and money if that popup is found. On failure it
 * logs and returns with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyTradeCenterParamInput : WWWParamInput
{
	public int _worldId;
	public int _productionId;
	public long _tradeCenterIdx;
	public int _tradeCenterId;
	public int _craftCount;
}

public class BuyTradeCenterParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public TradeCenterData _tradeCenter = new TradeCenterData();
}

/// <summary>
/// Crafts products at the other-world trade center; the trade center and the items come back.
/// </summary>
public class WWWBuyTradeCenter : WWWData
{
	private string _baseURL = "content/otherworld/buyTradeCenter/";

	public BuyTradeCenterParamInput _inputParam = new BuyTradeCenterParamInput();
	public BuyTradeCenterParamOutput _outputParam = new BuyTradeCenterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuyTradeCenterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetTradeCenter(_outputParam._tradeCenter);

		PopupOtherWorldTradeCenter popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
		if (null != popup)
		{
			popup.UpdateInformation();
			// Unlike the shop purchase, only the popup's money display is refreshed here, not the
			// scene's.
			popup.UpdateMoneyInfo();
		}

		return _outputParam;
	}
}
