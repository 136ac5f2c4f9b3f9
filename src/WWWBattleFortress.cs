/*
 * Requests a fortress battle in the other world and applies the result to the inventory and game
 * data. The input locates the fortress by world, city, tile and fortress index and id. In Req,
 * _isboss picks the boss or normal battle type. The output carries gold, items, the fortress, tile
 * and wait-time data, the rewards opened, and the monsters met, which Ack converts and stores.
 * Rewards are kept for every result, and monsters only for a win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleFortressParamInput : BattleSimulationParamInput
{

	[ClassInfo( "월드 IDX", "" )]
	public long _worldIdx;

	[ClassInfo( "월드 ID", "" )]
	public int _worldId;

	[ClassInfo( "도시 IDX", "" )]
	public long _cityIdx;

	[ClassInfo( "도시 ID", "" )]
	public int _cityId;

	[ClassInfo( "타일 IDX", "" )]
	public long _tileIdx;

	[ClassInfo( "타일 ID", "" )]
	public int _tileId;

	[ClassInfo( "요새 IDX", "" )]
	public long _fortressIdx;

	[ClassInfo( "요새 ID", "" )]
	public int _fortressId;

	[ClassInfo( "보스여부", "" )]
	public bool _isboss;
}

public class BattleFortressParamOutput : BattleSimulationParamOutput
{

	[ClassInfo( "월드 IDX", "" )]
	public long _worldIdx;

	[ClassInfo( "월드 ID", "" )]
	public int _worldId;

	[ClassInfo( "도시 ID", "" )]
	public int _cityId;

	[ClassInfo( "타일 IDX", "" )]
	public long _tileIdx;

	[ClassInfo( "타일 ID", "" )]
	public int _tileId;

	[ClassInfo( "요새 IDX", "" )]
	public long _fortressIdx;

	[ClassInfo( "요새 ID", "" )]
	public int _fortressId;

	[ClassInfo( "", "" )]
	public long _gold;

	[ClassInfo( "", "보유아이템" )]
	public List<Item> _itemList = new List<Item>();

	[ClassInfo( "", "개방됬던 보상들" )]
	public List<FortressReward> _rewardList = new List<FortressReward>();

	[ClassInfo( "", "Data" )]
	public FortressData _fortressData = new FortressData();

	[ClassInfo( "", "기다림 횟수 시간리스트" )]
	public List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();

	[ClassInfo( "", "타일정보" )]
	public TilePramOutPutData _tileData = new TilePramOutPutData();

	[ClassInfo( "", "발견시 얻은 참전용사들" )]
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

[Serializable]
public class FortressReward
{
	public int _itemId;
	public int _itemCount;
}

/// <summary>
/// Fortress battle (normal or boss) in the other world: keeps the rewards and monsters gained for the
/// scene's reward popups and updates the fortress, tile and wait times.
/// </summary>
public class WWWBattleFortress : WWWData
{
	string _baseURL = "content/battle/battleFortress/";

	public BattleFortressParamInput _inputParam = new BattleFortressParamInput();
	public BattleFortressParamOutput _outputParam = new BattleFortressParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// _isboss has to be set before Req: true gives Battle_Other_Fortress_Boss, and false gives
		// Battle_Other_Fortress.
		_inputParam._battleType = _inputParam._isboss ? Battle.BattleType.Battle_Other_Fortress_Boss : Battle.BattleType.Battle_Other_Fortress;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleFortressParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
		{
			// A time below 1 ms becomes new DateTime(), which equals DateTime.MinValue. A value of
			// 1000 becomes one second past 1970-01-01.
			monData._firstmetTime = (1d > monData._firstmetTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// The fortress, tile and wait-time data are replaced from the response on a loss as well
		// as a win.
		Global.Instance.GetInventory().SetFortress(_outputParam._fortressData);
		Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);
		Global.Instance.GetInventory().SetWaitBattleTimeList(_outputParam._waitBattleTimeList);

		// The other-world scene shows these in its reward and get-monster popups after the battle.
		Global.Instance._GameData._fortressRewardList.Clear();
		Global.Instance._GameData._fortressRewardList.AddRange(_outputParam._rewardList);
		// The list is cleared on every result, so after a loss it stays empty and no monsters join
		// the inventory.
		Global.Instance._GameData._fortressGetMonsterList.Clear();
		// Any _win other than 2 counts as a win here, as in the other battle handlers.
		if (2 != _outputParam._win)
		{
			Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
			Global.Instance._GameData._fortressGetMonsterList.AddRange(_outputParam._listMonData);
		}

		// Battle data is replaced last, after the inventory and the popup lists already hold this
		// result.
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		return _outputParam;
	}
}
