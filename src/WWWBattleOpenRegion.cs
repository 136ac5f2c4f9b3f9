/*
 * Sends the region-opening battle request and folds its JSON reply into shared game state. Req
 * fills the user id and battle type and registers Ack; Ack returns a failed reply untouched. On
 * success it converts millisecond timestamps, logs the outcome under the world id, overwrites
 * items, currencies and action points and stores the reply as the battle data; only when _win is
 * not 2 are the world and the joined monsters stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle against a world's defense monsters to open the region.
/// </summary>
public class BattleOpenRegionParamInput : BattleSimulationParamInput
{
	public long _worldIdx;
	public int _worldId;
}

/// <summary>
/// On a win the reply carries the opened world and the monsters that join on opening it.
/// </summary>
public class BattleOpenRegionParamOutput : BattleSimulationParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

public class WWWBattleOpenRegion : WWWData
{
	string _baseURL = "content/battle/battleOpenRegion/";

	public BattleOpenRegionParamInput _inputParam = new BattleOpenRegionParamInput();
	public BattleOpenRegionParamOutput _outputParam = new BattleOpenRegionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// Any _userId or _battleType the caller set is overwritten here.
		_inputParam._battleType = Battle.BattleType.Battle_Open_Region;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleOpenRegionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
		{
			// Millisecond times below 1 become the default DateTime, so 0 reads as an unset time.
			monData._firstmetTime = (1d > monData._firstmetTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
		}

		// A _win of 2 logs as a loss and any other value as a win, labelled with the numeric world
		// id.
		AnalyticsIntegration.Instance.LogRetention((2 != _outputParam._win) ? "battle_openregion_win" : "battle_openregion_lose", _outputParam._worldId.ToString());

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		// The battle's character and monster indices are saved as comma-joined text, so 3 and 7
		// become "3,7".
		Option.SetOption(Option.OptionType.BattleCharList, string.Join(",", _outputParam._charIdxList));
		Option.SetOption(Option.OptionType.BattleMonList, string.Join(",", _outputParam._monIdxList));

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// Server totals replace the local ones rather than adding to them.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		// The whole reply becomes the battle data, after its monster timestamps were converted
		// above.
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		if (2 != _outputParam._win)
		{
			// The world's three limit times are converted the same way before the world is stored.
			_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
			_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
			_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
			Global.Instance._GameData._inventory.SetWorld(_outputParam._data);
			// Unlike the dungeon battle, the joined monsters are only added to the inventory; the
			// get-monster list is left alone.
			Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster);

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
