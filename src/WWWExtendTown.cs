/*
 * Requests a town level-up. On success it stores the returned gold, applies the changed items, and
 * writes the new town state into the inventory. It then refreshes the money display and closes the
 * town level-up popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendTownParamInput : WWWParamInput
{
	public int _townId;
}

public class ExtendTownParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public TownStatePramOutPutData _townState = new TownStatePramOutPutData();
}

/// <summary>
/// Raises the town level; the town state comes back.
/// </summary>
public class WWWExtendTown : WWWData
{
	private string _baseURL = "content/town/extendTown/";

	public ExtendTownParamInput _inputParam = new ExtendTownParamInput();
	public ExtendTownParamOutput _outputParam = new ExtendTownParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendTownParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// The town state object held by the inventory is updated in place through SetTownState
		// rather than being replaced.
		Global.Instance.GetInventory()._townState.SetTownState(_outputParam._townState);
		SceneDirector.Instance.UpdateMoneyInfo();

		// The level-up popup is closed only on success; on failure it stays open.
		PopupManager.Instance.Close(PopupManager.PopupType.TownLevelUp, Define.PopupAnimation.Close);

		return _outputParam;
	}
}
