/*
 * Holds one world area row with its needs, rewards, defense monsters and intimacy points, and
 * finds its image atlas through its world type. GetWorldAtlas looks _type up as a DesignWorldType
 * through TableManager and asks ResManager for that type's folder and atlas, so every world of one
 * type gets the same atlas. IsMonsterDefense reads only the defense monster list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignWorld
{
	public List<int>			_buffSkillList = new List<int>();
	public int			_dangerous;
	public int			_dangerousValue;
	public List<int>			_defenseMonsterList = new List<int>();
	public int			_exploreMinTurn;
	public Dictionary<int, int>			_exploreNeedItemList = new Dictionary<int, int>();
	public int			_extent;
	public int			_extentValue;
	public int			_grade;
	public short			_group;
	public string			_imgae;
	public int			_index;
	public int			_name;
	public int			_needExcavate;
	public int			_needExplorePoint;
	public Dictionary<int, int>			_needFightItemList = new Dictionary<int, int>();
	public int			_needHonor;
	public int			_needIntimacyPoint1;
	public int			_needIntimacyPoint2;
	public int			_needIntimacyPoint3;
	public int			_needIntimacyPoint4;
	public int			_needIntimacyType;
	public int			_needIntimacyValue;
	public int			_needMobilityStat;
	public int			_needProduce;
	public List<int>			_needSuppressorValueList = new List<int>();
	public int			_needTransport;
	public List<int>			_openAreaList = new List<int>();
	public int			_randomExploreType;
	public int			_recommendItem;
	public Dictionary<int, int>			_rewardItemList = new Dictionary<int, int>();
	public int			_rugged;
	public int			_ruggedValue;
	public int			_suppressorBuildPrice;
	public short			_type;

	/// <summary>
	/// A world with defense monsters has to be fought for before it is searched.
	/// </summary>
	public bool IsMonsterDefense()
	{
		// It counts entries, not distinct ids, so a list with any entry at all, even a single 0,
		// gives true; an empty list gives false.
		return 0 < _defenseMonsterList.Count;
	}

	/// <summary>
	/// The atlas of the world's image, the one of its world type.
	/// </summary>
	public UIAtlas GetWorldAtlas()
	{
		DesignWorldType worldType = TableManager.Instance.GetWorldType(_type);
		if (null == worldType)
		{
			// A _type with no world type row gives a null atlas, so callers must check for null
			// before using it.
			return null;
		}
		return ResManager.GetAtlas(worldType._folder, worldType._atlas);
	}
}
