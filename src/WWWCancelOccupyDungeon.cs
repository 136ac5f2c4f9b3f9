/*
 * Sends the request to leave a found dungeon unoccupied and applies the returned world. On success
 * Ack converts the world's millisecond timestamps and stores the world. It drops the world from
 * the dungeon ad list when the reply reports a close-ad, closes both occupy popups, refreshes the
 * search report and updates that world in the world scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelOccupyDungeonParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	/// <summary>
	/// _closeAds is sent in the request and also read back from the reply; only the reply's value
	/// decides whether the ad entry is removed.
	/// </summary>
	public long _closeAds;
}

public class CancelOccupyDungeonParamOutput : WWWParamOutput
{
	public long _closeAds;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Leaves the dungeon found in a world unoccupied; the world comes back without it.
/// </summary>
public class WWWCancelOccupyDungeon : WWWData
{
	private string _baseURL = "content/world/cancelOccupyDungeon/";

	public CancelOccupyDungeonParamInput _inputParam = new CancelOccupyDungeonParamInput();
	public CancelOccupyDungeonParamOutput _outputParam = new CancelOccupyDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelOccupyDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Values below 1 map to default(DateTime); others are milliseconds added to the Unix
		// epoch, so 3,600,000 is one hour after it.
		_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance.GetInventory().SetWorld(_outputParam._data);

		// A used close-ad is spent with the find.
		if (_outputParam._closeAds > 0)
		{
			// The entry is looked up by the world id from the request, not from the returned world
			// data.
			Global.Instance._GameData._dungeonAdsList.Remove(_inputParam._worldId);
		}

		// Both occupy popup types are closed regardless of which one is open.
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Close);

		PopupSearchReport searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != searchReport)
		{
			searchReport.UpdateReportState();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._data._worldId);
		}

		return _outputParam;
	}
}
