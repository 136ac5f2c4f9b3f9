/*
 * Skips dimension tower battles for a given count and applies the server's totals. Unlike the
 * battle requests, it sets no battle type and does not replace the global battle data. Its param
 * types derive from the plain WWW params. They carry the skip count, currencies, the remaining
 * dimension action points with their refill time, honor and industry points, and items. Ack
 * updates items and currencies and converts the refill time. It compares honor ranks against the
 * points held before the call, logging first rank-ups and level cohorts. It may queue a storage
 * count request, then opens the skip popup with the teams saved by the dimension battle and
 * refreshes the tower scene's top info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ClassInfo( "", "" )]
public class BattleDimensionSkipParamInput : WWWParamInput
{

	[ClassInfo( "차원 난이도", "" )]
	public short _dimension;

	[ClassInfo( "차원 id", "" )]
	public int _dimensionId;

	[ClassInfo( "스킵횟수", "" )]
	public short _skipCount;
}

[ClassInfo( "", "" )]
public class BattleDimensionSkipParamOutput : WWWParamOutput
{

	[ClassInfo( "", "" )]
	public short _dimension;

	[ClassInfo( "", "" )]
	public int _dimensionId;

	[ClassInfo( "스킵횟수", "" )]
	public short _skipCount;

	[ClassInfo( "스킵횟수", "" )]
	public long _gold;

	[ClassInfo( "스킵횟수", "" )]
	public int _cash;

	[ClassInfo( "스킵횟수", "" )]
	public int _eventCash;

	[ClassInfo( "스킵횟수", "" )]
	public short _actionPoint;

	[ClassInfo( "스킵횟수", "" )]
	public short _leftAP;

	[ClassInfo( "시간", "" )]
	public DateTime _apTime;

	[ClassInfo( "시간", "" )]
	public double _apTimeDouble;

	[ClassInfo( "", "" )]
	public int _getHonorPoint;

	[ClassInfo( "", "" )]
	public int _maxHonorPoint;

	[ClassInfo( "", "최대 허버포인트" )]
	public int _curHonorPoint;

	[ClassInfo( "", "" )]
	public int _getIndustryPoint;

	[ClassInfo( "", "" )]
	public int _curIndustryPoint;

	[ClassInfo( "", "최대 산업포인트" )]
	public int _maxIndustryPoint;

	[ClassInfo( "", "보유아이템 전체(변경분만 있음)" )]
	public List<Item> _itemList = new List<Item>();

	[ClassInfo( "", "이번 보상아이템" )]
	public List<Item> _rewardList = new List<Item>();

}

/// <summary>
/// www 클래스
/// </summary>
public class WWWBattleDimensionSkip : WWWData
{
	string _baseURL = "content/battle/battleDimensionSkip/";

	[ClassInfo( "", "서버로 보낼 데이타" )]
	public BattleDimensionSkipParamInput _inputParam = new BattleDimensionSkipParamInput();
	[ClassInfo( "", "받드시 필요한 데이타" )]
	public BattleDimensionSkipParamOutput _outputParam = new BattleDimensionSkipParamOutput();
	/// <summary>
	/// Only the user id and difficulty are filled here. _dimensionId and _skipCount have to be set
	/// before Req.
	/// </summary>
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._dimension = ( short )Global.Instance._GameData._curDimensionType;

		_webFormat = WebConnector.getWebFormat( _baseURL, _inputParam, Ack, true, 3, true );
		base.Req();
	}

	public WWWParamOutput Ack( string response )
	{




		_outputParam = JsonUtility.FromJson<BattleDimensionSkipParamOutput>( response );
		if( _outputParam._result != WWWData.STATE.STATE_SUCCESS ) {
			Log.Error( "response content error" );
			return _outputParam;
		}

		DesignDimension dimension = TableManager.Instance.GetDimension( _outputParam._dimensionId );

		// The label joins the dimension id and the skip count, so id 12 with 5 skips gives "12
		// skip : 5".
		AnalyticsIntegration.Instance.LogRetention( "battle_dimension_skip", dimension._id.ToString() + " skip : " + _outputParam._skipCount );

		Global.Instance._GameData._inventory.changeItemListData( _outputParam._itemList );
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._GameData._dimensionAP = _outputParam._leftAP;

		// A refill time below 1 ms becomes DateTime.MinValue. Otherwise the milliseconds count
		// from 1970-01-01, and the result is stored as _dimensionAPUpdateTime.
		_outputParam._apTime = ( 1.0f > _outputParam._apTimeDouble ) ? DateTime.MinValue : new DateTime( 1970, 1, 1 ).AddMilliseconds( _outputParam._apTimeDouble );

		Global.Instance._GameData._dimensionAPUpdateTime = _outputParam._apTime;

		// beforeHonor has to be read from the stored points before they are overwritten further
		// down. afterHonor comes from the current points returned by the server.
		DesignHonor beforeHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );
		DesignHonor afterHonor = TableManager.Instance.GetDesignHonorByPoint( _outputParam._curHonorPoint );

		Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;

		// When both points map to the same rank, the industry points are left untouched. The honor
		// points are still set after this block.
		if( beforeHonor != afterHonor ) {
			Global.Instance._GameData._isHonorChange = true;

			int maxHonorPoint = Global.Instance._GameData._maxHonorPoint;
			int getMaxHonorPoint = _outputParam._maxHonorPoint;

			DesignHonor oldHonor = TableManager.Instance.GetDesignHonorByPoint( maxHonorPoint );
			DesignHonor newHonor = TableManager.Instance.GetDesignHonorByPoint( getMaxHonorPoint );

			// A first rank-up needs both a higher rank and a higher maximum point than before, for
			// example a maximum going from 900 to 1200 while also crossing into a new rank.
			if( oldHonor._index < newHonor._index && maxHonorPoint < getMaxHonorPoint ) {
				Global.Instance._GameData._isFirstHonorUp = true;
				AnalyticsIntegration.Instance.LogFirstTimeExperience( string.Format( "first_honor_levelup_{0}", afterHonor._index.ToString() ) );
			}

			if( Global.Instance._GameData._industryPoint < _outputParam._curIndustryPoint ) {
				Global.Instance._GameData._newIndustryPoint = true;
			}

			Global.Instance._GameData._honorPoint = _outputParam._curHonorPoint;
			Global.Instance._GameData._maxHonorPoint = _outputParam._maxHonorPoint;

			Global.Instance._GameData._industryPoint = _outputParam._curIndustryPoint;
			Global.Instance._GameData._maxIndustryPoint = _outputParam._maxIndustryPoint;
		}

		// The flag is read from game data, so a flag already set before this call also enters the
		// block.
		if( Global.Instance._GameData._isHonorChange ) {
			int beforeStartLevel = 0;
			// Ranks are grouped in fives up to index 51 and in tens above it: index 13 gives 11,
			// index 51 gives 51, and index 62 gives 61. A cohort is logged only when the group
			// changes.
			if( 50 >= ( beforeHonor._index - 1 ) ) {
				beforeStartLevel = ( ( beforeHonor._index - 1 ) / 5 * 5 ) + 1;
			}
			else {
				beforeStartLevel = ( ( beforeHonor._index - 1 ) / 10 * 10 ) + 1;
			}

			int targetStartLevel = 0;
			if( 50 >= ( afterHonor._index - 1 ) ) {
				targetStartLevel = ( ( afterHonor._index - 1 ) / 5 * 5 ) + 1;
			}
			else {
				targetStartLevel = ( ( afterHonor._index - 1 ) / 10 * 10 ) + 1;
			}

			if( !beforeStartLevel.Equals( targetStartLevel ) ) {
				AnalyticsIntegration.Instance.LogCustomCohort( 0, string.Format( "level_{0}", targetStartLevel ) );
			}
		}

		Global.Instance._GameData._maxHonorPoint = _outputParam._maxHonorPoint;
		Global.Instance._GameData._honorPoint = _outputParam._curHonorPoint;

		// As in the tower battle, only the first reward's design item decides the storage count
		// request.
		if( _outputParam._rewardList.Count > 0 ) {
			DesignItem item = _outputParam._rewardList[ 0 ].getDesignData();
			if( item.isActive() ) {
				WWWGetStorageCount wwwGetStorageCount = WebConnector.Instance.Add<WWWGetStorageCount>();
				wwwGetStorageCount.Req();
			}
		}

		// 배틀정보 팝업 보여주기
		string team = Option.GetOption( Option.OptionType.BattleDimensionCharList, string.Empty );
		// These are the keys WWWBattleDimension writes after each tower battle. Both default to an
		// empty string when nothing is saved.
		string mon = Option.GetOption( Option.OptionType.BattleDimensionMonList, string.Empty );

		var popupBattleSkip = PopupManager.Instance.Show<PopupFxBattleSkip01>( PopupManager.PopupType.Fx_Battle_Skip01,Define.PopupAnimation.Open,true );
		popupBattleSkip.InitPopup( team, mon, _outputParam );

		// The top info is refreshed only when the current scene is a DimensionTowerScene.
		DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
		if( null != scene ) {
			scene.UpdateTopInfo();
		}

		return _outputParam;
	}
}
