/*
 * Requests the watch-house report for one city of a world, given by world and city idx and id. On
 * success it stores the item changes and the returned city info in the inventory, then opens the
 * other-world report popup with the full reply. A failed result is logged and returns without
 * touching the inventory or showing a popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ReportOtherWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _cityIdx;
	public int _cityId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ReportOtherWorldParamOutput : WWWParamOutput
{
	public List<GuardpostPramOutPutData> _list = new List<GuardpostPramOutPutData>(); // the watch houses reported
	public List<CityInfoData> _cityInfoList = new List<CityInfoData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes the report of the watch houses of a city in the other world.
/// </summary>
public class WWWReportOtherWorld : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/reportOtherWorld/";

	public ReportOtherWorldParamInput _inputParam = new ReportOtherWorldParamInput();
	public ReportOtherWorldParamOutput _outputParam = new ReportOtherWorldParamOutput();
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
		_outputParam = JsonUtility.FromJson<ReportOtherWorldParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// The city info is stored before the popup opens, so anything the popup reads from the
		// inventory is already current.
		Global.Instance._GameData._inventory.SetCityInfo(_outputParam._cityInfoList);

		// Show opens the report popup on every successful reply.
		PopupOtherWorldReport popup = PopupManager.Instance.Show<PopupOtherWorldReport>(PopupManager.PopupType.OtherWorldReport);
		popup.InitPopup(_outputParam);

		return _outputParam;
	}
	#endregion
}
