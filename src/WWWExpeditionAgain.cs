/*
 * Claims the expedition reward a second time. Req sends only the user id via WebConnector with Ack
 * as callback. Ack applies the new cash and item totals, then hands the reward list and the ad
 * flag to the battle result popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionAgainParamInput : WWWParamInput
{
}

public class ExpeditionAgainParamOutput : WWWParamOutput
{
	/// <summary>
	/// Passed to the popup unchanged; nothing else in this class reads it.
	/// </summary>
	public bool _isAds;
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
	public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
}

/// <summary>
/// Takes the expedition reward once more (after an ad or for cash); the battle result popup shows
/// it.
/// </summary>
public class WWWExpeditionAgain : WWWData
{
	private string _baseURL = "content/expedition/expeditionAgain/";

	public ExpeditionAgainParamInput _inputParam = new ExpeditionAgainParamInput();
	public ExpeditionAgainParamOutput _outputParam = new ExpeditionAgainParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionAgainParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		// If the result popup has closed, the cash and items are still applied but the reward is
		// not shown.
		PopupExpeditionBattleResult popup = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
		if (null != popup)
		{
			popup.OnAgainReward(_outputParam._rewardList, _outputParam._isAds);
		}

		return _outputParam;
	}
}
