/*
 * Holds one enchant row: item id, byte enchant level, long auction values, short success rate,
 * skill functions and an int-to-int need list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemEnchant
{
	public long			_auctionMax;
	public long			_auctionMin;
	public long			_auctionValue;
	public byte			_enchantLevel;
	public List<DesignSkillFunction>			_functionList = new List<DesignSkillFunction>();
	public int			_itemId;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	public short			_successRate;
}
