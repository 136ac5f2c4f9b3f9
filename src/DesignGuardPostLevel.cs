/*
 * Data-only record of one guard post level: a post id, a level, an explore point and a needed item
 * map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignGuardPostLevel
{
	public int			_explorePoint;
	public int			_guardPostId;
	public short			_level;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
}
