/*
 * Plays a dimension cube battle chosen by day of week and level, and applies the result. The cube
 * design row comes from the returned day and level. Ack saves the team per weekday and updates
 * currencies and the cube action points. It records each completed day once, sets the played cube
 * id, and appends both fixed and random rewards to _dimensionCubeRewardList. It sends mission and
 * union progress, with extra missions for clearing levels 3 and 4. The weekday last played and the
 * cube id per weekday are kept in Option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ClassInfo( "", "" )]
public class BattleDimensionCubeParamInput : BattleSimulationParamInput
{
	[ClassInfo( "요일", "" )]
	public DayOfWeek _dayOfWeek;

	[ClassInfo( "레벨", "" )]
	public short _level;
}

[ClassInfo( "", "" )]
public class BattleDimensionCubeParamOutput : BattleSimulationParamOutput
{
	[ClassInfo( "요일", "" )]
	public DayOfWeek _dayOfWeek;

	[ClassInfo( "레벨", "" )]
	public short _level;

	[ClassInfo( "", "" )]
	public int _dimensionCubeAP;

	[ClassInfo( "", "" )]
	public int _completeDimensionCubeDay;

	[ClassInfo( "", "보유아이템 전체(변경분만 있음)" )]
	public List<Item> _itemList = new List<Item>();

	[ClassInfo( "", "이번 보상아이템" )]
	public List<Item> _rewardList = new List<Item>();

	[ClassInfo( "", "이번 보상 아이템 랜덤" )]
	public List<Item> _randomRewardList = new List<Item>();
}

/// <summary>
/// www 클래스
/// </summary>
public class WWWBattleDimensionCube : WWWData
{
	string _baseURL = "content/battle/battleDimensionCube/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleDimensionCubeParamInput _inputParam = new BattleDimensionCubeParamInput();
	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleDimensionCubeParamOutput _outputParam = new BattleDimensionCubeParamOutput();
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_DimensionCube;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{
		_outputParam = JsonUtility.FromJson<BattleDimensionCubeParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
		}

		DesignCube cube = TableManager.Instance.GetCube( _outputParam._dayOfWeek, _outputParam._level );

		// The null check covers analytics; later uses of cube are guarded or read the output values.
		if( cube != null ) {
			if( _outputParam._win != 2 ) {
				AnalyticsIntegration.Instance.LogRetention( "battle_dimensionCube_win", cube._id.ToString() );
			}
			else {
				AnalyticsIntegration.Instance.LogRetention( "battle_dimensionCube_lose", cube._id.ToString() );
			}
		}

		string team = string.Empty;
		foreach( long charIdx in _outputParam._charIdxList ) {
			if( string.IsNullOrEmpty( team ) ) {
				team = string.Format( "{0}", charIdx );
			}
			else {
				team = string.Format( "{0},{1}", team, charIdx );
			}
		}

		// The key ends in the weekday number, so Wednesday gives "BattleDemensionCubeCharList_3"
		// and each day keeps its own team. Unlike the tower handler, an empty team stays an empty
		// string.
		string optionKey = string.Format( "{0}_{1}", Option.OptionType.BattleDemensionCubeCharList.ToString(), ( int )_outputParam._dayOfWeek );
		Option.SetOption( optionKey, team );
		Option.SetOption( Option.OptionType.BattleLastCharList, team );


		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );

		// This is read before _dimensionCubeAP is overwritten below. A stored value of 0 makes the
		// played cube id 0.
		bool isfirst = ( Global.Instance._GameData._dimensionCubeAP == 0 ) ? true : false;

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._dimensionCubeAP = _outputParam._dimensionCubeAP;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		// Each day is added only once. A value of 0 or less means no day was completed, and a day
		// already in the list is skipped.
		if( _outputParam._completeDimensionCubeDay > 0 && !Global.Instance._GameData._dimensionCompleteList.Contains( _outputParam._completeDimensionCubeDay ) ) {
			Global.Instance._GameData._dimensionCompleteList.Add( _outputParam._completeDimensionCubeDay );
		}

		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;
		// The played cube id falls back to 0 when either the cube action points were 0 before this
		// response or the lookup found no cube.
		if( isfirst || cube == null ) {
			Global.Instance._GameData._playDimensionCubeID = 0;
		}
		else {
			Global.Instance._GameData._playDimensionCubeID = cube._id;
		}

		Global.Instance._GameData._dimensionCubeRewardList.AddRange( _outputParam._rewardList );
		// Fixed rewards go into the list ahead of the random ones.
		Global.Instance._GameData._dimensionCubeRewardList.AddRange( _outputParam._randomRewardList );

		WWWMissionProgress.SendProgress( DesignMission.Condition.Battle_Monster, 1 );
		WWWMissionProgress.SendProgress( DesignMission.Condition.Play_DimensionCube, 1 );

		UnionManager.Instance.SendProgress( DesignUnion.Condition.Battle_Monster, 0, 1, false );
		// On a win, only levels 3 and 4 count toward the clear missions. Other levels send nothing
		// extra.
		if( Global.Instance._battleData._win != 2 ) {
			if( _outputParam._level == 3 ) {
				WWWMissionProgress.SendProgress( DesignMission.Condition.Clear_DimensionCube_3, 1 );
			}
			else if( _outputParam._level == 4 ) {
				WWWMissionProgress.SendProgress( DesignMission.Condition.Clear_DimensionCube_4, 1 );
			}
		}

		UnionManager.Instance.CheckBattleUnionList( _outputParam );
		UnionManager.Instance.CheckChange_Battle_Character( _outputParam );

		PopupLevelRanking.ResetUpdateCur();

		Option.SetOption( "DimensionCube_Play_Week", ((int)_outputParam._dayOfWeek).ToString() );
		if( cube != null ) {
			// The key uses the cube's own _dayOfWeek, and the value is its id.
			Option.SetOption( "DimensionCube_Play_" + cube._dayOfWeek.ToString(), cube._id.ToString());
		}

		return _outputParam;
	}
}
