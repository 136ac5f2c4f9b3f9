/*
 * Holds a camp's levels: _levelList maps an int key to a Level of explore item count, explore
 * time, inventory and an int-to-int need list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignWorldCampLevel
{
	public class Level
	{
		public int			_exploreItemCount;
		public int			_exploreTime;
		public int			_inventory;
		public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	}

	public int			_id;
	public Dictionary<int, Level>			_levelList = new Dictionary<int, Level>();
}
