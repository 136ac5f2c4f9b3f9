/*
 * Sends the dungeon-occupy battle request and folds its JSON reply into shared game state. Ack
 * stops at a failed result; on success it converts millisecond timestamps, logs the outcome,
 * overwrites items, currencies and action points and stores the reply as the battle data. Only
 * when _win is not 2 are the world, dungeon and joined monsters stored; progress is reported
 * either way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle to occupy the dungeon found in a world.
/// </summary>
public class BattleOccupyDungeonParamInput : BattleSimulationParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _findDungeonId;
	public long _closeAds;
}

/// <summary>
/// On a win the reply carries the occupied dungeon and the world after the find event.
/// </summary>
public class BattleOccupyDungeonParamOutput : BattleSimulationParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _gold;
	public long _closeAds;
	public List<Item> _itemList = new List<Item>();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

public class WWWBattleOccupyDungeon : WWWData
{
	string _baseURL = "content/battle/battleOccupyDungeon/";

	public BattleOccupyDungeonParamInput _inputParam = new BattleOccupyDungeonParamInput();
	public BattleOccupyDungeonParamOutput _outputParam = new BattleOccupyDungeonParamOutput();

	/// <summary>
	/// Overwrites any _userId and _battleType already set, then builds the request with Ack as its
	/// callback before calling base.Req.
	/// </summary>
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_Occupy_Dungeon;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleOccupyDungeonParamOutput>(response);

		// On failure the parsed reply is returned with nothing in the game state changed.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
		{
			// Times arrive as milliseconds since the 1970 epoch; anything below 1 becomes the
			// default DateTime, so 0 marks an unset time while 1000 is one second past the epoch.
			monData._firstmetTime = (1d > monData._firstmetTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
		}

		// The dungeon is named by the world's find id before the world is replaced below.
		World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		DesignDungeon dungeon = TableManager.Instance.GetDungeon(world._findDungeonId);
		// A _win of 2 is logged as a loss and any other value as a win; the same test gates the
		// world update further down.
		AnalyticsIntegration.Instance.LogRetention((2 != _outputParam._win) ? "battle_occupydungeon_win" : "battle_occupydungeon_lose", TableManager.String(dungeon._name));

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		// The indices used in this battle are saved as comma-joined text, so a list holding 3 and
		// 7 is stored as "3,7".
		Option.SetOption(Option.OptionType.BattleCharList, string.Join(",", _outputParam._charIdxList));
		Option.SetOption(Option.OptionType.BattleMonList, string.Join(",", _outputParam._monIdxList));

		// Currencies and action points take the server's totals as they are rather than being
		// added to.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		if (_outputParam._closeAds > 0)
		{
			Global.Instance._GameData._dungeonAdsList.Remove(_outputParam._worldId);
		}

		if (2 != _outputParam._win)
		{
			// The world's three limit times get the same millisecond conversion before the world
			// is stored.
			_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
			_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
			_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
			Global.Instance._GameData._inventory.SetWorld(_outputParam._data);
			// An _idx of 0 or less means the reply carried no dungeon, and the stored dungeon data
			// is kept.
			if (0 < _outputParam._dungeonData._idx)
			{
				Global.Instance.GetInventory().SetDungeonData(_outputParam._dungeonData);
			}

			// The monsters that join with the dungeon are shown by the get-monster popup.
			Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
			// Clearing first leaves only this battle's monsters in the list; the popup type is set
			// only when at least one arrived.
			Global.Instance._GameData._getMonsterIDList.Clear();
			foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
			{
				Global.Instance._GameData._getMonsterIDList.Add(monData._monsterId);
			}
			if (0 < Global.Instance._GameData._getMonsterIDList.Count)
			{
				Global.Instance._GameData._getMonsterType = PopupMonsterGet.eType.OccupyDungeon;
			}
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster);

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
