/*
 * Plays an expedition battle against a dungeon and applies the result. The output adds the dungeon
 * index, an ads flag, the full list of held items, and rewards as item id and count pairs in
 * ExpeditionReward. Ack looks the dungeon up in the stored expedition info to name it in
 * analytics. It then saves the teams, updates items, currencies and battle data, flags the
 * expedition as changed, and passes the reward list and ads flag to the inventory. A win adds
 * expedition mission and union progress on top of the battle progress sent for every result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ClassInfo( "", "" )]
public class BattleExpeditionParamInput : BattleSimulationParamInput
{

	[ClassInfo( "", "[Server Hidden]던전인덱스" )]
	public long _dungeonIdx;

	[ClassInfo( "", "[Server Hidden]던전ID" )]
	public int _dungeonId;

	[ClassInfo( "", "[Server Hidden]적 대표 몬스터" )]
	public List<long> _enemyMonsterIDList = new List<long>();
}

[ClassInfo( "", "[Server Hidden]" )]
public class BattleExpeditionParamOutput : BattleSimulationParamOutput
{

	[ClassInfo( "", "[Server Hidden]던전인덱스" )]
	public long _dungeonIdx;

	[ClassInfo( "", "" )]
	public bool _isAds;

	[ClassInfo( "", "소지전체" )]
	public List<Item> _itemList = new List<Item>();

	[ClassInfo( "", "" )]
	public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
}



/// <summary>
/// Marked Serializable so that JsonUtility can fill the _rewardList entries from the response.
/// </summary>
[Serializable]
public class ExpeditionReward
{
	public int _itemId;
	public int _itemCount;
}

/// <summary>
/// www 클래스
/// </summary>
public class WWWBattleExpedition : WWWData
{
	string _baseURL = "content/battle/battleExpedition/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleExpeditionParamInput _inputParam = new BattleExpeditionParamInput();
	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleExpeditionParamOutput _outputParam = new BattleExpeditionParamOutput();
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_Expedition;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<BattleExpeditionParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
		}

		// The returned index must already exist in _expeditionInfo, because its design dungeon is
		// read on the next line.
		var dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon( _outputParam._dungeonIdx );
		DesignDungeon provinceDunegon = dungeon.GetDesignDungeon();
		if( _outputParam._win != 2 ) {
			AnalyticsIntegration.Instance.LogRetention( "battle_expedition_win", TableManager.String( provinceDunegon._name ) );
		}
		else {
			AnalyticsIntegration.Instance.LogRetention( "battle_expedition_lose", TableManager.String( provinceDunegon._name ) );
		}

		UnionManager.Instance.CheckBattleUnionList( _outputParam );
		UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

		string team = string.Empty;
		foreach( long charIdx in _outputParam._charIdxList ) {
			if( string.IsNullOrEmpty( team ) ) {
				team = string.Format( "{0}", charIdx );
			}
			else {
				team = string.Format( "{0},{1}", team, charIdx );
			}
		}
		Option.SetOption( Option.OptionType.BattleCharList, team );

		team = string.Empty;
		foreach( long monIdx in _outputParam._monIdxList ) {
			if( string.IsNullOrEmpty( team ) ) {
				team = string.Format( "{0}", monIdx );
			}
			else {
				team = string.Format( "{0},{1}", team, monIdx );
			}
		}
		Option.SetOption( Option.OptionType.BattleMonList, team );


		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		Global.Instance._GameData._expeditionInfo._isExpeditionChange = true;
		Global.Instance._GameData._isExepdition = true;
		// The inventory takes the same list object as _outputParam and replaces its previous
		// rewards instead of adding to them.
		Global.Instance.GetInventory()._expeditionRewardList = _outputParam._rewardList;
		Global.Instance.GetInventory()._expeditionIsAds = _outputParam._isAds;

		// Expedition_Win progress is sent only when _win is not 2.
		if( Global.Instance._battleData._win != 2 ) {
			WWWMissionProgress.SendProgress( DesignMission.Condition.Expedition_Win, 1 );
			UnionManager.Instance.SendProgress( DesignUnion.Condition.Expedition_Win, 0, 1, false );
		}

		// Battle progress goes out for a loss as well as a win.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );

		UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1, false );

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
