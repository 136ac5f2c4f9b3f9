/*
 * Sells monsters for gold and applies the result locally. Req puts the user id on the input and
 * queues the request with Ack as callback. On success Ack sets gold to the server's total, removes
 * each monster index the server returns from the inventory, refreshes the money display and calls
 * OnSellBack on the monster popup if it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class SellMonsterParamInput : WWWParamInput
{
	/// <summary>
	/// Indices of the monsters to sell; Ack removes by the output's list, not by this one.
	/// </summary>
	public List<long> _listData = new List<long>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class SellMonsterParamOutput : WWWParamOutput
{
	public long _gold;
	public List<long> _listData = new List<long>(); // the monsters sold
}

/// <summary>
/// Sells monsters for gold.
/// </summary>
public class WWWSellMonster : WWWData
{
	#region [Field]
	private string _baseURL = "content/monster/sellMonster/";

	public SellMonsterParamInput _inputParam = new SellMonsterParamInput();
	public SellMonsterParamOutput _outputParam = new SellMonsterParamOutput();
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
		_outputParam = JsonUtility.FromJson<SellMonsterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		// A monster missing from the returned list stays in the inventory, even though it was
		// asked to be sold.
		foreach (long idx in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.RemoveMonster(idx);
		}
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupMonster popup = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if (popup != null)
		{
			popup.OnSellBack();
		}

		return _outputParam;
	}
	#endregion
}
