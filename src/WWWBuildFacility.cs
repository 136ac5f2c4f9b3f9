/*
 * Sends a facility build or move for the town in _data and applies the reply. On STATE_SUCCESS,
 * Ack stores the new gold, items and town, refreshes the money display, closes the facility shop
 * popup and, if the town scene is current, sets it back to no selection. A failed result is logged
 * and leaves all state as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildFacilityParamInput : WWWParamInput
{
	public Town _data = new Town();
}

public class BuildFacilityParamOutput : WWWParamOutput
{
	public long _gold;
	public GetTownPramOutPutData _data = new GetTownPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Builds a facility on a town slot, or moves a built one (same idx, new slot); the town scene is
/// refreshed from the facility the server sends back.
/// </summary>
public class WWWBuildFacility : WWWData
{
	private string _baseURL = "content/town/buildFacility/";

	public BuildFacilityParamInput _inputParam = new BuildFacilityParamInput();
	public BuildFacilityParamOutput _outputParam = new BuildFacilityParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BuildFacilityParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// The money display is refreshed only after the gold and items are stored, so it shows the
		// amounts after paying.
		SceneDirector.Instance.UpdateMoneyInfo();
		Global.Instance.GetInventory().SetTown(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.FacilityShop, Define.PopupAnimation.Close);

		TownScene townScene = SceneDirector.GetCurScene() as TownScene;
		if (null != townScene)
		{
			townScene.SetSelectMode(TownScene.SelectMode.None, 0);
		}

		return _outputParam;
	}
}
