/*
 * Data-only record of a guard post: type, explore counts, stats and point needs, explore, group
 * and open tile lists, fort and essence production lists with their seed lists and sums, a reward
 * item with a max, and sprite fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignGuardPost
{
	public string			_atlas;
	public List<int>			_exploreBonusJob = new List<int>();
	public int			_exploreCountMax;
	/// <summary>
	/// This sum is a stored value; nothing here computes it from _exploreEssensProductionSeed.
	/// </summary>
	public int			_exploreEssenceSeedSum;
	public List<int>			_exploreEssensProduction = new List<int>();
	public List<int>			_exploreEssensProductionSeed = new List<int>();
	public int			_exploreEssensProductionStat;
	public List<int>			_exploreFort = new List<int>();
	public List<int>			_exploreFortSeed = new List<int>();
	public int			_exploreFortSeedSum;
	public int			_exploreFortStat;
	public int			_exploreStat;
	public List<int>			_exploreTileList = new List<int>();
	public string			_folder;
	public List<int>			_groupTileList = new List<int>();
	public int			_guardPostType;
	public int			_id;
	public string			_image;
	public int			_name;
	public int			_needExplorePoint;
	public int			_needExploreStat;
	public List<int>			_openTile = new List<int>();
	public int			_rewardItemType;
	public int			_rewardItemValue;
	public int			_rewardMax;
	public int			_tileOpenStat;
}
