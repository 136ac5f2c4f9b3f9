/*
 * Sends the coercion-cancel occupy-dungeon battle request and applies the server's result on the
 * client. Req stamps the user id and battle type onto _inputParam and passes it to WebConnector,
 * with Ack as the response handler. Ack parses the JSON into _outputParam and returns after
 * logging an error if the result is not success. Otherwise it logs win or lose analytics, runs the
 * union checks, saves the character and monster indices as comma lists in Option, copies
 * currencies and action point into the global game data, and makes _outputParam the current battle
 * data. Only a win stores the updated world and the newly met monsters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ClassInfo( "", "배틀 시뮬레이션 결과" )]
public class WWWBattleCoercionCancelOccupyDungeon : WWWData
{
	string _baseURL = "content/battle/battleCoercionCancelOccupyDungeon/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleCoercionCancelOccupyDungeonParamInput _inputParam = new BattleCoercionCancelOccupyDungeonParamInput();

	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleCoercionCancelOccupyDungeonParamOutput _outputParam = new BattleCoercionCancelOccupyDungeonParamOutput();

	/// <summary>
	/// Req sets only the user id and battle type, so the caller has to fill every other input field
	/// before calling it.
	/// </summary>
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_CoercionCancelOccupyDungeon;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<BattleCoercionCancelOccupyDungeonParamOutput>( response );

		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
		}

		foreach( var monData in _outputParam._listMonData ) {
			// Server times arrive as milliseconds since 1970-01-01. Anything below 1 becomes
			// DateTime.MinValue, so 0 means no time, and 86400000 becomes 1970-01-02.
			monData._firstmetTime = ( 1.0f > monData._firstmetTimeDouble ) ? DateTime.MinValue : new DateTime( 1970, 1, 1 ).AddMilliseconds( monData._firstmetTimeDouble );
		}

		// The dungeon is reached through the world the server names, so the inventory must already
		// hold that world. The dungeon's _index is stored in game data further down.
		var world = Global.Instance.GetInventory().GetWorld( _outputParam._worldId );

		DesignDungeon dungeon = TableManager.Instance.GetDungeon( world._findDungeonId );

		// Any _win other than 2 is treated as a win, both here and in the later branch, so 0 and 1
		// both log the win event.
		if( _outputParam._win != 2 ) {
			AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_coercion_win", TableManager.String( dungeon._name ) );
		}
		else {
			AnalyticsIntegration.Instance.LogRetention( "battle_occupydungeon_coercion_lose", TableManager.String( dungeon._name ) );
		}

		UnionManager.Instance.CheckBattleUnionList( _outputParam );

		UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

		string team = string.Empty;
		// Builds a comma list in input order: indices 5, 9, 12 give "5,9,12". An empty list stores
		// an empty string.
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
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;
		Global.Instance._GameData._coercionCancelOccupyDungeonID = dungeon._index;

		// A positive _closeAds drops this world id from the dungeon ads list. Zero leaves the list
		// as it is.
		if( _outputParam._closeAds > 0 ) {
			Global.Instance._GameData._dungeonAdsList.Remove( _outputParam._worldId );
		}

		// The global battle data was set to _outputParam just above, so this reads the same _win
		// value.
		if( Global.Instance._battleData._win != 2 ) {
			// The three limit times are converted before SetWorld, so the stored world carries
			// DateTime values. On a loss they stay unconverted and the world is not replaced.
			_outputParam._data._findDungeonLimit = ( 1.0f > _outputParam._data._findDungeonLimitDouble ) ? DateTime.MinValue : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findDungeonLimitDouble );

			_outputParam._data._findMonsterLimit = ( 1.0f > _outputParam._data._findMonsterLimitDouble ) ? DateTime.MinValue : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findMonsterLimitDouble );
			_outputParam._data._findEssenceUpdate = ( 1.0f > _outputParam._data._findEssenceUpdateDouble ) ? DateTime.MinValue : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._data._findEssenceUpdateDouble );
			Global.Instance._GameData._inventory.SetWorld( _outputParam._data );
			Global.Instance._GameData._inventory.addMonsterListData( _outputParam._listMonData );
			Global.Instance._GameData._coercionCancelOccupyDungeonWin = true;
		}
		else {
			Global.Instance._GameData._coercionCancelOccupyDungeonWin = false;
		}

		// Mission and union battle progress is sent for a loss as well as a win.
		WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
		UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1, false );

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
