/*
 * Opens one event box. Req stamps the user id and sends the box id and open mode through
 * WebConnector with Ack as callback. Ack applies the new cash and items and stores the box record
 * under the requested id, with its open time rebuilt. It then refreshes the box popup if open and
 * shows the reward popup with the reply's reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRandomboxOpenParamInput : WWWParamInput
{
	public DateTime _checkTime;
	public double _checkTimeDouble;
	public int _boxId;
	public bool _isCashOpen;
}

public class EventRandomboxOpenParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
	public List<Item> _rewardList = new List<Item>();
	public RandomboxEventPramOutPutData _data = new RandomboxEventPramOutPutData();
}

/// <summary>
/// Opens a random box of the current box event (free after its cool time, or with cash); the box is
/// marked open and its items added.
/// </summary>
public class WWWEventRandomboxOpen : WWWData
{
	private string _baseURL = "content/event/eventRandomboxOpen/";

	public EventRandomboxOpenParamInput _inputParam = new EventRandomboxOpenParamInput();
	public EventRandomboxOpenParamOutput _outputParam = new EventRandomboxOpenParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EventRandomboxOpenParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		RandomboxEventPramOutPutData data = _outputParam._data;
		// JsonUtility does not fill DateTime fields, so the time is rebuilt from milliseconds
		// since the Unix epoch. For example, 60000 gives one minute past the epoch, while values
		// below 1 give the default DateTime.
		data._openTime = data._openTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._openTimeDouble);
		// Keyed by the requested box id, replacing any earlier record for that box.
		Global.Instance._GameData._randomboxEventOpenList[_inputParam._boxId] = data;
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupEventBox popup = PopupManager.Instance.GetPopupScript<PopupEventBox>(PopupManager.PopupType.EventBox);
		if (null != popup)
		{
			popup.UpdateBox();
		}

		// Shown on every successful open, even when the box popup itself is closed.
		PopupEventBoxReward popupReward = PopupManager.Instance.Show<PopupEventBoxReward>(PopupManager.PopupType.EventBoxReward, Define.PopupAnimation.Open);
		popupReward.InitPopup(_outputParam._rewardList);

		return _outputParam;
	}
}
