/*
 * Data-only random reward with an item id, count and seed, held in DesignCube._randomRewardList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCubeRandomReward
{
	public int			_itemCount;
	public int			_itemId;
	public int			_seed;
}
