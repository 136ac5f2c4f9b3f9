/*
 * Data-only record of a fort: its world, stage and time limit, monsters with seeds and a stored
 * seed sum, a monster party, a boss with a percentage, and boss and item reward lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFort
{
	/// <summary>
	/// One boss reward entry made of a type, a value and a seed.
	/// </summary>
	public class BossRewardData
	{
		public int			_bossRewardSeed;
		public int			_bossRewardType;
		public int			_bossRewardValue;
	}

	/// <summary>
	/// One item reward entry with the same three parts as BossRewardData, kept as a separate type.
	/// </summary>
	public class RewardItemData
	{
		public int			_rewardItemSeed;
		public int			_rewardItemType;
		public int			_rewardItemValue;
	}

	public string			_atlas;
	public int			_boss;
	public int			_bossPercentage;
	public List<BossRewardData>			_bossRewardList = new List<BossRewardData>();
	public string			_folder;
	public int			_id;
	public string			_image;
	public List<int>			_monster = new List<int>();
	public int			_monsterParty;
	public List<int>			_monsterSeed = new List<int>();
	public int			_monsterSeedSum;
	public int			_name;
	public List<RewardItemData>			_rewardItemList = new List<RewardItemData>();
	public int			_stage;
	public int			_timeLimit;
	public int			_worldId;
}
