/*
 * Runs a dimension tower battle on the server and applies its outcome. BattleDimensionParamInput
 * and BattleDimensionParamOutput add the tower difficulty and dimension id to the shared battle
 * simulation params. The output also carries gold, the changed items and this battle's rewards.
 * Req takes the difficulty from the current game data. After a successful response, Ack logs
 * analytics by dimension id, saves the teams under both the dimension-specific and the last-used
 * option keys, updates currencies and battle data, and tracks floors and rewards. Rewards are
 * appended to _dimensionRewardList and never cleared here.
 */
using System.Collections.Generic;
using UnityEngine;

[ClassInfo( "", "" )]
public class BattleDimensionParamInput : BattleSimulationParamInput
{

	[ClassInfo( "차원 난이도", "" )]
	public short _dimension;

	[ClassInfo( "차원 id", "" )]
	public int _dimensionId;
}

[ClassInfo( "", "" )]
public class BattleDimensionParamOutput : BattleSimulationParamOutput
{

	[ClassInfo( "", "" )]
	public short _dimension;

	[ClassInfo( "", "" )]
	public int _dimensionId;

	[ClassInfo( "", "" )]
	public long _gold;

	[ClassInfo( "", "보유아이템 전체(변경분만 있음)" )]
	public List<Item> _itemList = new List<Item>();

	[ClassInfo( "", "이번 보상아이템" )]
	public List<Item> _rewardList = new List<Item>();
}

/// <summary>
/// www 클래스
/// </summary>
public class WWWBattleDimension : WWWData
{
	string _baseURL = "content/battle/battleDimension/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleDimensionParamInput _inputParam = new BattleDimensionParamInput();
	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleDimensionParamOutput _outputParam = new BattleDimensionParamOutput();
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// _curDimensionType is cast to short to fit the input field. The server returns it in
		// _dimension.
		_inputParam._dimension = ( short )Global.Instance._GameData._curDimensionType;
		_inputParam._battleType = Battle.BattleType.Battle_DimensionTower;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{

		_outputParam = JsonUtility.FromJson<BattleDimensionParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
		}

		// The design row is looked up by the dimension id the server returns, not by anything read
		// from _inputParam.
		DesignDimension dimension = TableManager.Instance.GetDimension( _outputParam._dimensionId );

		if( _outputParam._win != 2 ) {
			AnalyticsIntegration.Instance.LogRetention( "battle_dimension_win", dimension._id.ToString() );
		}
		else {
			AnalyticsIntegration.Instance.LogRetention( "battle_dimension_lose", dimension._id.ToString() );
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

		// Monster indices are kept in their own string because both lists are written to two
		// option keys further down.
		string mon = string.Empty;
		foreach( long monIdx in _outputParam._monIdxList ) {
			if( string.IsNullOrEmpty( mon ) ) {
				mon = string.Format( "{0}", monIdx );
			}
			else {
				mon = string.Format( "{0},{1}", mon, monIdx );
			}
		}

		// An empty list is stored as "0" instead of an empty string. WWWBattleDimensionSkip later
		// reads BattleDimensionCharList and BattleDimensionMonList to fill its popup.
		if( string.IsNullOrEmpty( team ) ) {
			team = string.Format( "{0}", 0 );
		}

		if( string.IsNullOrEmpty( mon ) ) {
			mon = string.Format( "{0}", 0 );
		}

		Option.SetOption( Option.OptionType.BattleDimensionCharList, team );
		Option.SetOption( Option.OptionType.BattleLastCharList, team );
		Option.SetOption( Option.OptionType.BattleDimensionMonList, mon );
		Option.SetOption( Option.OptionType.BattleLastMonList, mon );

		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;
		Global.Instance._GameData._isDimension = true;

		// True when the stage played is above the highest floor on record: last floor 6 with stage
		// 7 gives true, and stage 6 or below gives false.
		Global.Instance._GameData._dimensionFirstFloor = ( Global.Instance._GameData._dimensionLastFloor < dimension._stage ) ? true : false;

		// Each battle's rewards are added to those already in the list.
		Global.Instance._GameData._dimensionRewardList.AddRange( _outputParam._rewardList );

		// The auto-play counter goes up on a loss as well as a win.
		if( Global.Instance._GameData._isAutoDimensionPlay ) {
			Global.Instance._GameData._autoCurDimensionPlayCount++;
		}

		if( Global.Instance._battleData._win != 2 ) {
			// On a win where _lastDimensionFloor is past _dimensionLastFloor, the next floor
			// opens: 7 against 6 opens floor 8. Equal values leave _openDimensionFloor unchanged.
			if( Global.Instance._GameData._lastDimensionFloor > Global.Instance._GameData._dimensionLastFloor ) {
				Global.Instance._GameData._openDimensionFloor = ( short )( Global.Instance._GameData._lastDimensionFloor + 1 );
			}
		}

		// Only the first reward's design item decides whether a storage count request is queued.
		if( _outputParam._rewardList.Count > 0 ) {
			DesignItem item = _outputParam._rewardList[ 0 ].getDesignData();
			if( item.isActive() ) {
				WWWGetStorageCount wwwGetStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
				wwwGetStorageCount.Req();
			}
		}

		WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
		WWWMissionProgress.SendProgress( DesignMission.Condition.Play_DimensionTower, 1 );

		UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1, false );

		PopupLevelRanking.ResetUpdateCur();

		return _outputParam;
	}
}
