/*
 * Data-only reward entry of an id, count and seed, held in DesignBossMonster._rewardItemList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignBossReward
{
	public int			_count;
	public int			_id;
	public int			_seed;
}
