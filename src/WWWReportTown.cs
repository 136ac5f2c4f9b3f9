using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ReportTownParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ReportTownParamOutput : WWWParamOutput
{
	public byte _cycle; // the season, month and turn of the last report
	public byte _month;
	public byte _turn;
	public ReportTownPramOutPutData _data = new ReportTownPramOutPutData(); // the date now
	public int _calcTurn; // turns the report covers
	public int _getMoney;
	public long _gold;
	public List<DungeonReportTownPramOutPutData> _dungeonList = new List<DungeonReportTownPramOutPutData>();
	public List<FacilityReportTownPramOutPutData> _facilityList = new List<FacilityReportTownPramOutPutData>();
	public List<FacilitySpecialReportTownPramOutPutData> _rewardFacilitySpecialList = new List<FacilitySpecialReportTownPramOutPutData>();
	public TownStatePramOutPutData _townState = new TownStatePramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

[System.Serializable]
public class ReportTownPramOutPutData
{
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
}

/// <summary>
/// An item a report brings, with its count.
/// </summary>
[System.Serializable]
public class ItemReportTownPramOutPutData
{
	public int _designId;
	public int _count;
	public bool _isRumor; // found through the rumor of the day
}

[System.Serializable]
public class DungeonReportTownPramOutPutData
{
	public GetDungeonPramOutPutData _data = new GetDungeonPramOutPutData();
	public List<ItemReportTownPramOutPutData> _itemList = new List<ItemReportTownPramOutPutData>();
}

/// <summary>
/// Demand, supply and profit of one facility kind.
/// </summary>
[System.Serializable]
public class FacilityReportTownPramOutPutData
{
	public int _index; // facility design id
	public int _demand;
	public int _supply;
	public int _profit;
}

[System.Serializable]
public class FacilitySpecialReportTownPramOutPutData
{
	public int _facilityId;
	public int _rewardId;
	public int _rewardCount;
}

/// <summary>
/// Takes the town's report: the income of the turns since the last one, and the finds of the dungeons.
/// </summary>
public class WWWReportTown : WWWData
{
	#region [Field]
	private string _baseURL = "content/town/reportTown/";

	public ReportTownParamInput _inputParam = new ReportTownParamInput();
	public ReportTownParamOutput _outputParam = new ReportTownParamOutput();
	// Set by the caller: true when the report is taken because the town changed, which opens no report popup.
	public static bool isTownChange = false;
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
		_outputParam = JsonUtility.FromJson<ReportTownParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory._townState.SetTownState(_outputParam._townState);
		SceneDirector.Instance.UpdateMoneyInfo();

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			worldManager.UpdateReport();
		}

		if (isTownChange == false)
		{
			PopupReport popup = PopupManager.Instance.Show<PopupReport>(PopupManager.PopupType.Report);
			popup.InitPopup(_outputParam);
		}

		return _outputParam;
	}
	#endregion
}
