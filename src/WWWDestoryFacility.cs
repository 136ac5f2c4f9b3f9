/*
 * Demolishes a facility. Req stamps the user id and hands the town record to WebConnector with Ack
 * as callback. On success, Ack applies the gold and item changes from the reply and drops the town
 * entry by the index that was sent. It then closes the four facility popups and redraws the money
 * display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestoryFacilityParamInput : WWWParamInput
{
	/// <summary>
	/// Only its _idx is read back in Ack, to find the inventory entry to remove.
	/// </summary>
	public Town _data = new Town();
}

public class DestoryFacilityParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Demolishes a town facility; it is removed from the town.
/// </summary>
public class WWWDestoryFacility : WWWData
{
	private string _baseURL = "content/town/destoryFacility/";

	public DestoryFacilityParamInput _inputParam = new DestoryFacilityParamInput();
	public DestoryFacilityParamOutput _outputParam = new DestoryFacilityParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DestoryFacilityParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().RemoveTown(_inputParam._data._idx);

		// The four facility popups are closed because they would otherwise show a facility that is
		// no longer in the inventory.
		PopupManager.Instance.Close(PopupManager.PopupType.Facility, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.Facility2, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.FacilityInfo, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.FacilityInfo_Special, Define.PopupAnimation.Close);
		SceneDirector.Instance.UpdateMoneyInfo();

		return _outputParam;
	}
}
