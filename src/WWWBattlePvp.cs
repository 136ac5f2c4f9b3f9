/*
 * Sends a ranked PVP battle and applies its reply. Req fills the user id and battle type into the
 * input the caller prepared. On STATE_SUCCESS only, Ack writes money, PVP action points, items and
 * the new rank point into the global game data, keeps the reply as the current battle data and
 * reports mission progress. Any other result is logged and returned with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranked PVP battle against a matched user, and how that match was paid for.
/// </summary>
public class BattlePvpParamInput : BattleSimulationParamInput
{
	public int _enemyUserId;
	public PvpMatchingInput.eConsumeType _matchingConsumeType;
}

/// <summary>
/// The reply carries the rank points after the battle and the user's gold and items.
/// </summary>
public class BattlePvpParamOutput : BattleSimulationParamOutput
{
	public int _rankPoint;
	public long _gold;
	public short _pvpActionPoint;
	public double _pvpActionPointUpdateTimeDouble;
	public List<Item> _itemList = new List<Item>();
}

public class WWWBattlePvp : WWWData
{
	string _baseURL = "content/battle/battlePvp/";

	public BattlePvpParamInput _inputParam = new BattlePvpParamInput();
	public BattlePvpParamOutput _outputParam = new BattlePvpParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_PVP;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattlePvpParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._GameData._pvpActionPoint = _outputParam._pvpActionPoint;
		// The PVP action point time arrives as milliseconds since 1970-01-01, and anything below 1
		// leaves the default DateTime; for example 3,600,000 becomes 1970-01-01 01:00.
		Global.Instance._GameData._pvpActionPointUpdateTime = _outputParam._pvpActionPointUpdateTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._pvpActionPointUpdateTimeDouble);
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// The result popup shows the points before the battle beside the points gained.
		Global.Instance._GameData._prevPvpInfo._rankPoint = Global.Instance._GameData._curPvpInfo._rankPoint;
		// This must come after the line above: the old points are copied first, and only then does
		// this line overwrite them.
		Global.Instance._GameData._curPvpInfo._rankPoint = _outputParam._rankPoint;

		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		WWWMissionProgress.SendProgress(DesignMission.Condition.Play_Ranking);
		// Play_Ranking progress is sent for every successful battle, and Ranking_Win only when
		// _win is 1.
		if (1 == _outputParam._win)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Ranking_Win);
		}

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
