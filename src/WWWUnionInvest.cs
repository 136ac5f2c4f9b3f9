/*
 * Invests in a union and applies the reply to the game data, the union manager and an open union
 * detail popup. Req fills the user id and registers Ack. Ack stops with an error log on a
 * non-success result. Otherwise it sets gold, cash, event cash and items, refreshes the money
 * display, updates the union, then refreshes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UnionInvestParamInput : WWWParamInput
{
	public int _unionId;
	public int _level; // the level invested for
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UnionInvestParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public UnionDataParam _data = new UnionDataParam();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Invests in a union to raise its level; the open union detail shows the new level.
/// </summary>
public class WWWUnionInvest : WWWData
{
	#region [Field]
	private string _baseURL = "content/union/unionInvest/";

	public UnionInvestParamInput _inputParam = new UnionInvestParamInput();
	public UnionInvestParamOutput _outputParam = new UnionInvestParamOutput();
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
		_outputParam = JsonUtility.FromJson<UnionInvestParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Balances are overwritten with the server totals rather than reduced locally.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Runs before the popup refresh, so the manager holds the new data first; the popup is
		// given the same _data object.
		UnionManager.Instance.UpdateUnion(_outputParam._data);

		// The null check skips the refresh when no detail popup is returned; UnionManager has
		// already been updated either way.
		PopupUnionDetail popup = PopupManager.Instance.GetPopupScript<PopupUnionDetail>(PopupManager.PopupType.UnionDetail);
		if (popup != null)
		{
			popup.UpdateUnionDetail(_outputParam._data);
		}

		return _outputParam;
	}
	#endregion
}
