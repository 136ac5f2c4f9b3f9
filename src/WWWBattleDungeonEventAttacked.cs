/*
 * Fights an attacked event dungeon and applies the result. The input names the event dungeon and
 * the enemy monsters. The output returns the dungeon index and, through _notExists, reports that
 * the event is gone. Ack saves the teams, updates currencies and battle data, and lets the world
 * scene recheck its events. It removes the event from _dicDungeonEvent either when it no longer
 * exists or after a win, and in the first case it also sets a top message and forces a change to
 * the World scene. Progress is sent and the town state refreshed last.
 */
using System.Collections.Generic;
using UnityEngine;

[ClassInfo( "", "" )]
public class BattleDungeonEventAttackedParamInput : BattleSimulationParamInput
{

	[ClassInfo( "[Server Hidden]이벤트던전 idx", "" )]
	public long _dungeonIdx;

	[ClassInfo( "[Server Hidden]적 몬스터 ID 리스트", "" )]
	public List<int> _enemyMonsterIDList = new List<int>();
}

[ClassInfo( "", "" )]
public class BattleDungeonEventAttackedParamOutput : BattleSimulationParamOutput
{

	[ClassInfo( "[Server Hidden]이벤트던전 idx", "" )]
	public long _dungeonIdx;

	[ClassInfo( "", "[Server Hidden]이벤트달성," )]
	public bool _notExists;
}

/// <summary>
/// www 클래스
/// </summary>
public class WWWBattleDungeonEventAttacked : WWWData
{
	string _baseURL = "content/battle/battleDungeonEventAttacked/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleDungeonEventAttackedParamInput _inputParam = new BattleDungeonEventAttackedParamInput();
	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleDungeonEventAttackedParamOutput _outputParam = new BattleDungeonEventAttackedParamOutput();
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_DungeonEventAttacked;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );

		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{


		_outputParam = JsonUtility.FromJson<BattleDungeonEventAttackedParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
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


		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		// worldScene is null outside the world scene, which skips both the event check and the
		// town refresh below.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;

		if( worldScene != null ) {
			// CheckDungeonEvent runs before the entry is removed below, so it sees the dictionary
			// as it was before this battle.
			worldScene.CheckDungeonEvent();
		}

		// _notExists is checked first, so a missing event always ends with the World scene change,
		// even when _win reports a win.
		if( _outputParam._notExists ) {
			if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( _outputParam._dungeonIdx ) ) {
				Global.Instance._GameData._inventory._dicDungeonEvent.Remove( _outputParam._dungeonIdx );
			}
			Global.Instance._GameData._worldMapTopInstanceMsg = 60708;
			SceneDirector.Instance.ForceChangeScene( "World" );
		}
		else if( Global.Instance._battleData._win != 2 ) {
			// Only a win records the attacked dungeon index. A loss leaves the entry in
			// _dicDungeonEvent.
			Global.Instance._GameData._dungeonEventAttackedIdx = _outputParam._dungeonIdx;
			if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( _outputParam._dungeonIdx ) ) {
				Global.Instance._GameData._inventory._dicDungeonEvent.Remove( _outputParam._dungeonIdx );
			}
		}

		WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );

		UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1, false );

		PopupLevelRanking.ResetUpdateCur();


		if( worldScene != null ) {
			var managerWorld = worldScene.GetWorldManager();
			managerWorld.UpdateTownState();
		}

		return _outputParam;
	}
}
