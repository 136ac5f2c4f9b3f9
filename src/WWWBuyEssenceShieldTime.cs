/*
 * Sends a purchase of protection time for an essence in a world and applies the reply. On
 * STATE_SUCCESS, Ack stores cash, event cash and items, converts the two times of the returned
 * essence, and stores the essence. It then closes the shield shop popup and refreshes the supplier
 * popup if one is found. On failure it logs and returns with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyEssenceShieldTimeParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _essenceId;
	public int _slot;
}

public class BuyEssenceShieldTimeParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
	public Essence _essence = new Essence();
}

/// <summary>
/// Buys protection time for the user's essence; the essence comes back with its new protection
/// time.
/// </summary>
public class WWWBuyEssenceShieldTime : WWWData
{
	private string _baseURL = "content/essence/buyEssenceShieldTime/";

	public BuyEssenceShieldTimeParamInput _inputParam = new BuyEssenceShieldTimeParamInput();
	public BuyEssenceShieldTimeParamOutput _outputParam = new BuyEssenceShieldTimeParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuyEssenceShieldTimeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		Essence essence = _outputParam._essence;
		// Both times arrive as milliseconds since 1970-01-01 and are converted before SetEssence,
		// so the stored essence carries DateTime values. Anything below 1 gives the default
		// DateTime; for example 7,200,000 becomes 1970-01-01 02:00.
		essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		Global.Instance.GetInventory().SetEssence(essence);

		PopupManager.Instance.Close(PopupManager.PopupType.SupplierShieldShop, Define.PopupAnimation.Close);
		PopupSupplier popup = PopupManager.Instance.GetPopupScript<PopupSupplier>(PopupManager.PopupType.Supplier);
		if (null != popup)
		{
			// The supplier popup is given the same essence object that was just stored.
			popup.UpdateInformation(essence);
		}

		return _outputParam;
	}
}
