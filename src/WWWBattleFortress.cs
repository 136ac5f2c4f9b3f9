using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Request fields that name the fortress battle target by world, city, tile and fortress, each by
/// index and id.
/// </summary>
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

/// <summary>
/// Fortress battle result with rewards, fortress state, wait times, tile data and monsters gained.
/// </summary>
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

/// <summary>
/// One reward entry of item id and count, serializable so it can be parsed from JSON.
/// </summary>
[Serializable]
public class FortressReward
{
	public int _itemId;
	public int _itemCount;
}
