/*
 * Requests that a world camp be taken down and, on success, applies the returned item changes and
 * removes that world's camp from the inventory. It then closes the camp info and report popups,
 * refreshes the world's camp on the map and shows the demolish effect. Only the input's world and
 * camp ids are used locally; the reply's _worldId is not read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DemolishWorldCampParamInput : WWWParamInput
{
	public int _campId;
	public long _campIdx;
	public int _worldId;
	public bool _isReport;
	public long _worldIdx;
	public bool _isEndTime;
}

public class DemolishWorldCampParamOutput : WWWParamOutput
{
	public int _worldId;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes down a world camp, with a report of the items it gathered when there are any; the camp is
/// removed.
/// </summary>
public class WWWDemolishWorldCamp : WWWData
{
	private string _baseURL = "content/world/demolishWorldCamp/";

	public DemolishWorldCampParamInput _inputParam = new DemolishWorldCampParamInput();
	public DemolishWorldCampParamOutput _outputParam = new DemolishWorldCampParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DemolishWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// Removed by the world id from the input, so the input must name the world the camp stands
		// in.
		Global.Instance.GetInventory().RemoveWorldCamp(_inputParam._worldId);

		PopupManager.Instance.Close(PopupManager.PopupType.CampInfo, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.CampReport, Define.PopupAnimation.Close);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldCamp(_inputParam._worldId);
		}

		// Shown last, after the popups it would sit over are closed; it gets the camp id from the
		// input.
		PopupFXCampDemolish popupFx = PopupManager.Instance.Show<PopupFXCampDemolish>(PopupManager.PopupType.FX_CampDemolish, Define.PopupAnimation.Open, true);
		popupFx.InitPopup(_inputParam._campId);

		return _outputParam;
	}
}
