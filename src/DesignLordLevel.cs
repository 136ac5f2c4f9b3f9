/*
 * Holds a lord's level data: _dataList maps an int key to a LordData of needed guard posts, an
 * int-to-int need list and short stat bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignLordLevel
{
	public class LordData
	{
		public short			_needGuardPost;
		public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
		public short			_plusAttack;
		public short			_plusAttack_m;
		public short			_plusDefense;
		public short			_plusHp;
	}

	public Dictionary<int, LordData>			_dataList = new Dictionary<int, LordData>();
	public int			_lordId;
}
