/*
 * Raises a city's trade center and applies the reply. Req fills the user id and registers Ack. On
 * success, Ack sets gold and items, refreshes the money display and stores the trade center. It
 * then refreshes the upgrade popup and the trade center popup where each is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeTradeCenterParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _tradeCenterId;
	public long _tradeCenterIdx;
	/// <summary>
	/// This value is only sent; Ack reads nothing from _inputParam.
	/// </summary>
	public int _level; // the level before
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeTradeCenterParamOutput : WWWParamOutput
{
	public long _gold;
	public TradeCenterData _tradeCenterData = new TradeCenterData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of the trade center of a city.
/// </summary>
public class WWWUpgradeTradeCenter : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/upgradeTradeCenter/";

	public UpgradeTradeCenterParamInput _inputParam = new UpgradeTradeCenterParamInput();
	public UpgradeTradeCenterParamOutput _outputParam = new UpgradeTradeCenterParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeTradeCenterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold is the server's total, assigned rather than reduced. No cash fields come back, so
		// those balances stay as they were.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Written before the popups refresh, so they run with the new trade center already stored.
		Global.Instance._GameData._inventory.SetTradeCenter(_outputParam._tradeCenterData);

		PopupOtherWorldTradeCenterUpgrade popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenterUpgrade>(PopupManager.PopupType.OtherWorldTradeCenterUpgrade);
		if (popup != null)
		{
			popup.UpdateInfo();
		}

		// The trade center under it shows the new level and what it opens.
		PopupOtherWorldTradeCenter tradeCenter = PopupManager.Instance.GetPopupScript<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
		if (tradeCenter != null)
		{
			// OnFacilityLevelUp runs before UpdateMoneyInfo on this popup. This money refresh is
			// the popup's own, separate from the SceneDirector call above.
			tradeCenter.OnFacilityLevelUp();
			tradeCenter.UpdateMoneyInfo();
		}

		return _outputParam;
	}
	#endregion
}
