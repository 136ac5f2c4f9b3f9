/*
 * Claims a login event reward and applies it to the player's money, items and event state. Req
 * stamps the user id and builds the web format with Ack as its callback. Ack parses the reply and
 * returns early after logging on failure. Otherwise it overwrites gold, cash and event cash,
 * merges the changed items, refreshes the money display, marks the day as taken, updates an open
 * event popup and shows the reward popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class LoginEventRewardParamInput : WWWParamInput
{
	public byte _day; // 0 for the reward of the whole event
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class LoginEventRewardParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public byte _day;
	public int _rewardType;
	public int _rewardValue;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes the reward of a day of the login event.
/// </summary>
public class WWWLoginEventReward : WWWData
{
	#region [Field]
	private string _baseURL = "content/event/loginEventReward/";

	public LoginEventRewardParamInput _inputParam = new LoginEventRewardParamInput();
	public LoginEventRewardParamOutput _outputParam = new LoginEventRewardParamOutput();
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
		_outputParam = JsonUtility.FromJson<LoginEventRewardParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The values are assigned, not added, so the server's totals replace the local ones.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();
		Global.Instance._GameData._inventory.SetLoginEventReward(_outputParam._day);

		PopupDailyLoginEvent popup = PopupManager.Instance.GetPopupScript<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent);
		if (popup != null)
		{
			popup.SetLoginEventDataReward(_outputParam._day);
		}

		// The reward popup is shown unconditionally with the day, reward type and value from the
		// reply, even when the event popup is not open.
		PopupDailyLoginEventGetReward rewardPopup = PopupManager.Instance.Show<PopupDailyLoginEventGetReward>(PopupManager.PopupType.DailyLoginEventGetReward);
		rewardPopup.InitPopup(_outputParam._day, _outputParam._rewardType, _outputParam._rewardValue);

		return _outputParam;
	}
	#endregion
}
