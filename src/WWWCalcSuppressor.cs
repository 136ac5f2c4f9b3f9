using System;
using System.Collections.Generic;
using UnityEngine;

public class CalcSuppressorParamInput : WWWParamInput
{
}

public class CalcSuppressorParamOutput : WWWParamOutput
{
	public List<SuppressorData> _listData = new List<SuppressorData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Brings the user's suppressors up to date (fuel used, materials made); they come back with the
/// items.
/// </summary>
public class WWWCalcSuppressor : WWWData
{
	private string _baseURL = "content/suppressor/calcSuppressor/";

	public CalcSuppressorParamInput _inputParam = new CalcSuppressorParamInput();
	public CalcSuppressorParamOutput _outputParam = new CalcSuppressorParamOutput();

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
		_outputParam = JsonUtility.FromJson<CalcSuppressorParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		foreach (SuppressorData data in _outputParam._listData)
		{
			Global.Instance.GetInventory().SetSuppressorData(data);
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			foreach (SuppressorData data in _outputParam._listData)
			{
				worldScene.GetWorldManager().UpdateWorldState(data._worldId);
			}
		}

		return _outputParam;
	}
}
