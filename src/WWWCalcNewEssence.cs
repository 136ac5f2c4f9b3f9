/*
 * Collects a sanctum's production in the background and applies the reply. On STATE_SUCCESS, Ack
 * stores the items and the sanctum data. Then, if the other-world scene is current and _getCount
 * is above 0, it shows the gained item and count on the tile. On failure it logs and returns with
 * nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalcNewEssenceParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public long _newEssenceIdx;
	public int _newEssenceId;
}

public class CalcNewEssenceParamOutput : WWWParamOutput
{
	public int _tileId;
	public int _itemId;
	public long _getCount;
	public List<Item> _itemList = new List<Item>();
	public NewEssenceData _essenceData = new NewEssenceData();
}

/// <summary>
/// Collects what the user's sanctum (new essence) produced; the sanctum comes back and its tile
/// shows the gain.
/// </summary>
public class WWWCalcNewEssence : WWWData
{
	private string _baseURL = "content/newEssence/calcNewEssence/";

	public CalcNewEssenceParamInput _inputParam = new CalcNewEssenceParamInput();
	public CalcNewEssenceParamOutput _outputParam = new CalcNewEssenceParamOutput();

	// Sent in the background on a timer, so no indicator covers the screen.
	public override bool isIndicator()
	{
		return false;
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CalcNewEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Unlike the essence collection, no times are converted here; the sanctum data is stored
		// as it arrives.
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);

		OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
		// A count of 0 or less shows nothing, even when the other-world scene is current.
		if (null != scene && 0 < _outputParam._getCount)
		{
			scene.GetOtherWorldManager().AddNewEssenceProduction(_outputParam._tileId, _outputParam._itemId, _outputParam._getCount);
		}

		return _outputParam;
	}
}
