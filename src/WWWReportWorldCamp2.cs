/*
 * Requests a camp's report and, on success, converts the camp's end time and the explore-point
 * refresh time from milliseconds since 1970. It then stores explore points, item changes and the
 * camp, and redraws that camp in the world view. Where the result goes depends on _useExploreAP:
 * an open search report popup receives the whole reply, otherwise the camp report popup opens with
 * the camp, result count and gathered items. A failed result is logged and changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ReportWorldCamp2ParamInput : WWWParamInput
{
	public int _campId;
	public long _campIdx;
	public int _worldId;
	public bool _useExploreAP; // taken by the search report, which spends explore points
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ReportWorldCamp2ParamOutput : WWWParamOutput
{
	public WorldCamp _camp = new WorldCamp();
	public int _resultCount;
	public int _exploreActionPoint;
	public double _exploreActionPointUpdateTimeDouble;
	public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes the report of a camp: what it gathered.
/// </summary>
public class WWWReportWorldCamp2 : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/reportWorldCamp2/";

	public ReportWorldCamp2ParamInput _inputParam = new ReportWorldCamp2ParamInput();
	public ReportWorldCamp2ParamOutput _outputParam = new ReportWorldCamp2ParamOutput();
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
		_outputParam = JsonUtility.FromJson<ReportWorldCamp2ParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// An end time below 1 becomes default(DateTime), meaning none; 3600000 gives 1970-01-01
		// 01:00. It is converted before SetWorldCamp, so the stored camp holds the DateTime.
		_outputParam._camp._endTime = _outputParam._camp._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._camp._endTimeDouble);
		Global.Instance._GameData._exploreActionPoint = _outputParam._exploreActionPoint;
		Global.Instance._GameData._exploreActionPointUpdateTime = _outputParam._exploreActionPointUpdateTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._exploreActionPointUpdateTimeDouble);
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetWorldCamp(_outputParam._camp);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			// The world id comes from the camp in the reply, not from the input's _worldId.
			worldManager.UpdateWorldCamp(_outputParam._camp._worldId);
		}

		if (_inputParam._useExploreAP)
		{
			// In this branch no popup is opened, so if the search report is not open the result is
			// shown nowhere.
			PopupSearchReport report = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
			if (report != null)
			{
				report.ResultWorldCamp(_outputParam);
			}
		}
		else
		{
			PopupCampReport popup = PopupManager.Instance.Show<PopupCampReport>(PopupManager.PopupType.CampReport);
			popup.InitPopup(_outputParam._camp, _outputParam._resultCount, _outputParam._resultItemList);
		}

		return _outputParam;
	}
	#endregion
}
