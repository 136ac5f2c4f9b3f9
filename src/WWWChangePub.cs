/*
 * Sends a request to refresh the pub's offered characters and applies the reply. On success Ack
 * stores the returned cash and event cash. It converts the next refresh time and passes it with
 * the new list to the inventory, then refreshes the pub popup's list and money display. A failed
 * result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangePubParamInput : WWWParamInput
{
	public bool _useCash;
}

public class ChangePubParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public List<GetPubPramOutPutData> _listData = new List<GetPubPramOutPutData>();
	public double _nextUpdateDouble;
}

/// <summary>
/// Changes the characters on offer in the pub (free when due, or paid with cash); the new offer
/// comes back.
/// </summary>
public class WWWChangePub : WWWData
{
	private string _baseURL = "content/character/changePub/";

	public ChangePubParamInput _inputParam = new ChangePubParamInput();
	public ChangePubParamOutput _outputParam = new ChangePubParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangePubParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;

		// A _nextUpdateDouble below 1 gives default(DateTime); otherwise it is milliseconds from
		// the Unix epoch, so 7,200,000 is two hours after it.
		DateTime nextUpdate = _outputParam._nextUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._nextUpdateDouble);
		Global.Instance.GetInventory().setPubListData(_outputParam._listData, nextUpdate);

		PopupPub popup = PopupManager.Instance.GetPopupScript<PopupPub>(PopupManager.PopupType.Pub);
		if (null != popup)
		{
			popup.PubUpdate();
			popup.UpdateMoneyInfo();
		}

		return _outputParam;
	}
}
