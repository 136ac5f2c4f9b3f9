/*
 * Data-only extend-level row, the type that DesignDungeon.GetDesignDungeonExtend returns after a
 * lookup by type and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonExtend
{
	public int			_index;
	public int			_level;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	public int			_type;
}
