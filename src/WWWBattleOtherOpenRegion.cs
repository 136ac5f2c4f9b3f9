/*
 * Sends the other-world tile opening battle and applies its reply to the global game data. Req
 * stamps the user id and battle type onto the input the caller has filled, then hands Ack to
 * WebConnector as the reply callback. On STATE_SUCCESS only, Ack writes the money, items, tile,
 * unit wait times and, unless _win is 2, the joining monsters into the global data, then keeps the
 * reply as the current battle data. On any other result it logs and returns the reply with nothing
 * applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle against an other-world tile's defense monsters to open the tile, led by the lord.
/// </summary>
public class BattleOtherOpenRegionParamInput : BattleSimulationParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _cityIdx;
	public int _cityId;
	public long _tileIdx;
	public int _tileId;
}

/// <summary>
/// The reply carries the tile after the battle, the wait times of the units and the monsters that
/// join on opening it.
/// </summary>
public class BattleOtherOpenRegionParamOutput : BattleSimulationParamOutput
{
	public int _worldId;
	public int _cityId;
	public long _tileIdx;
	public int _tileId;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public TilePramOutPutData _tileData = new TilePramOutPutData();
	public List<WaitBattleTimeData> _waitBattleTimeList = new List<WaitBattleTimeData>();
	public List<BattleOpenRegionMonsterPramOutPutData> _listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
}

public class WWWBattleOtherOpenRegion : WWWData
{
	string _baseURL = "content/battle/battleOtherOpenRegion/";

	public BattleOtherOpenRegionParamInput _inputParam = new BattleOtherOpenRegionParamInput();
	public BattleOtherOpenRegionParamOutput _outputParam = new BattleOtherOpenRegionParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_Other_Open_Region;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleOtherOpenRegionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (BattleOpenRegionMonsterPramOutPutData monData in _outputParam._listMonData)
		{
			// The first-met time arrives as milliseconds since 1970-01-01 and anything below 1
			// becomes the default DateTime (year 1); for example 86,400,000 becomes 1970-01-02
			// 00:00.
			monData._firstmetTime = (1d > monData._firstmetTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(monData._firstmetTimeDouble);
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);
		Global.Instance.GetInventory().SetWaitBattleTimeList(_outputParam._waitBattleTimeList);

		// The monsters are added only when _win is anything other than 2. The fortress list is
		// cleared first, so it holds just this battle's monsters instead of adding them to the
		// ones from earlier battles.
		if (2 != _outputParam._win)
		{
			Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
			Global.Instance._GameData._fortressGetMonsterList.Clear();
			Global.Instance._GameData._fortressGetMonsterList.AddRange(_outputParam._listMonData);
		}

		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		return _outputParam;
	}
}
