/*
 * Sends a batch request to leave several found dungeons unoccupied and applies the reply. Ack
 * converts and stores every returned world. It then walks the request's own list and removes each
 * world with a close-ad from the dungeon ad list. Finally it refreshes the search report and asks
 * the world scene for a full update. A failed result only logs and changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelOccupyDungeonAllParamInput : WWWParamInput
{
	public List<CancelOccupyDataInput> _list = new List<CancelOccupyDataInput>();
}

public class CancelOccupyDungeonAllParamOutput : WWWParamOutput
{
	public List<GetWorldPramOutPutData> _listData = new List<GetWorldPramOutPutData>();
}

/// <summary>
/// Leaves every listed found dungeon unoccupied at once (from the search report); the worlds come
/// back.
/// </summary>
public class WWWCancelOccupyDungeonAll : WWWData
{
	private string _baseURL = "content/world/cancelOccupyDungeonAll/";

	public CancelOccupyDungeonAllParamInput _inputParam = new CancelOccupyDungeonAllParamInput();
	public CancelOccupyDungeonAllParamOutput _outputParam = new CancelOccupyDungeonAllParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelOccupyDungeonAllParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GetWorldPramOutPutData data in _outputParam._listData)
		{
			// Each returned world gets the same timestamp conversion: below 1 becomes
			// default(DateTime), otherwise milliseconds from the Unix epoch.
			data._findDungeonLimit = (1d > data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._findDungeonLimitDouble);
			data._findMonsterLimit = (1d > data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._findMonsterLimitDouble);
			data._findEssenceUpdate = (1d > data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._findEssenceUpdateDouble);
			Global.Instance.GetInventory().SetWorld(data);
		}

		// Ad removal reads _closeAds from the input entries, not from the reply, so it follows
		// what was requested. An empty list removes nothing.
		foreach (CancelOccupyDataInput data in _inputParam._list)
		{
			if (data._closeAds > 0)
			{
				Global.Instance._GameData._dungeonAdsList.Remove(data._worldId);
			}
		}

		PopupSearchReport searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != searchReport)
		{
			searchReport.UpdateReportState();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// Called without a world id, unlike the single-dungeon request, since several worlds
			// may have changed.
			worldScene.GetWorldManager().UpdateWorldState();
		}

		return _outputParam;
	}
}
