/*
 * Data-only record of a boss monster: its level, numbered medal and reward count fields, and a map
 * of DesignBossReward entries keyed by int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignBossMonster
{
	public int			_getMedal;
	public int			_getMedal1;
	public int			_getMedal2;
	public int			_getMedal3;
	public int			_index;
	public int			_level;
	public int			_rewardItemCount;
	public int			_rewardItemCount1;
	public int			_rewardItemCount2;
	public int			_rewardItemCount3;
	public Dictionary<int, DesignBossReward>			_rewardItemList = new Dictionary<int, DesignBossReward>();
}
