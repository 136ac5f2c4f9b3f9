/*
 * Takes the result of a character's finished world exploration and applies it. Cash, explore
 * points, item changes and the world's new state are stored, a newly found essence is fetched with
 * a second request, and the world view and search popups are refreshed. Req drops calls that come
 * too soon after the last one. Ack compares the world before and after the update to tell which
 * finds are new, and passes flags or old values to the search report or result popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ResultExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public bool _useCash; // finish at once for cash
	public bool _useExploreAP; // taken by the search report, which spends explore points
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ResultExploreWorldParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public int _essenceId; // design id of the essence found
	public bool _isCreateGeneralStore;
	public bool _isFirstExplore;
	public int _cash;
	public int _exploreActionPoint;
	public double _exploreActionPointUpdateTimeDouble;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes the result of a finished exploration: the items found and what the world now holds.
/// </summary>
public class WWWResultExploreWorld : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/resultExploreWorld/";

	public ResultExploreWorldParamInput _inputParam = new ResultExploreWorldParamInput();
	public ResultExploreWorldParamOutput _outputParam = new ResultExploreWorldParamOutput();
	// False lets a caller send results back to back (the search report does).
	public bool _isCheckRequestSpanTime = true;

	/// <summary>
	/// Measured in seconds, against Time.time.
	/// </summary>
	private const float RequestSpanTime = 1f;
	/// <summary>
	/// Static, so every instance shares one span. Starting at minus the span lets the first request
	/// pass even when Time.time is 0.
	/// </summary>
	private static float _lastRequestTime = -RequestSpanTime;
	#endregion

	#region [Method]
	public override void Req()
	{
		// A second result within the span (a double tap) is dropped.
		if (_isCheckRequestSpanTime && Time.time - _lastRequestTime < RequestSpanTime)
		{
			// A dropped request is disposed without calling base.Req, so Ack never runs. With a 1
			// second span, a call at 10.4 after one at 10.0 is dropped; one at 11.0 passes.
			Dispose();
			return;
		}
		// The time is recorded even when the check is off, so a checked request right after an
		// unchecked one can still be dropped.
		_lastRequestTime = Time.time;
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ResultExploreWorldParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The three world times are converted from milliseconds since 1970, with values below 1
		// meaning none, before SetWorld stores this data.
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		// What the world had found before, read before SetWorld replaces it.
		World prevWorld = Global.Instance._GameData._inventory.GetWorld(_outputParam._worldId);
		int beforeFindDungeonId = (prevWorld != null) ? prevWorld._findDungeonId : 0;
		int beforeFindMonsterId = (prevWorld != null) ? prevWorld._findMonsterId : 0;
		long beforeFindEssenceIdx = (prevWorld != null) ? prevWorld._findEssenceIdx : 0;

		// A find is new only when its id is above 0 and differs from before: 5 before and 5 now
		// gives false, while 0 before and 5 now gives true. With no stored world, every id above 0
		// counts as new.
		bool findDungeon = 0 < _outputParam._data._findDungeonId && _outputParam._data._findDungeonId != beforeFindDungeonId;
		bool findMonster = 0 < _outputParam._data._findMonsterId && _outputParam._data._findMonsterId != beforeFindMonsterId;
		bool findEssence = 0 < _outputParam._data._findEssenceIdx && _outputParam._data._findEssenceIdx != beforeFindEssenceIdx;

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._exploreActionPoint = _outputParam._exploreActionPoint;
		Global.Instance._GameData._exploreActionPointUpdateTime = _outputParam._exploreActionPointUpdateTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._exploreActionPointUpdateTimeDouble);
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		if (findEssence)
		{
			// The essence is fetched by a separate request with its own popup turned off.
			WWWGetEssence getEssence = WebConnector.Instance.Add<WWWGetEssence>();
			getEssence._inputParam._idxList.Add(_outputParam._data._findEssenceIdx);
			getEssence._inputParam._openPopup = false;
			getEssence.Req();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			worldManager.UpdateWorldState(_outputParam._worldId);
		}

		// The character is back: the search map's count frees a search.
		PopupSearch popupSearch = PopupManager.Instance.GetPopupScript<PopupSearch>(PopupManager.PopupType.Search);
		if (popupSearch != null)
		{
			popupSearch.UpdateSearchCount();
		}
		PopupFastSearch popupFastSearch = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		if (null != popupFastSearch)
		{
			// The card is returned by the character idx taken from the input.
			popupFastSearch.ReturnCard(_inputParam._charIdx);
		}

		if (_inputParam._useExploreAP)
		{
			PopupSearchReport report = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
			if (report != null)
			{
				report.ResultExploreWorld(_outputParam, findDungeon, findMonster, findEssence);
			}
		}
		else
		{
			PopupSearchResult popup = PopupManager.Instance.Show<PopupSearchResult>(PopupManager.PopupType.SearchResult);
			// This popup gets the before values and the previous world, not the find flags
			// computed above.
			popup.InitPopup(_outputParam._worldId, _outputParam._charIdx, _outputParam._charId, _outputParam._resultItemList, beforeFindDungeonId, beforeFindMonsterId, beforeFindEssenceIdx, _outputParam._isFirstExplore, prevWorld);
		}

		return _outputParam;
	}
	#endregion
}
