/*
 * Holds one magic row with no logic: id, seed, grade, item type and detail type, long
 * _plusAuctionValue, skill functions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemMagic
{
	public List<DesignSkillFunction>			_functionList = new List<DesignSkillFunction>();
	public int			_grade;
	public int			_id;
	public int			_itemDetailType;
	public int			_itemType;
	public long			_plusAuctionValue;
	public int			_seed;
}
