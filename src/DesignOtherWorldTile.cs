/*
 * Holds one tile of an other world: its tile type, City 1 or GuardPost 2, its value and a defense
 * monster list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignOtherWorldTile
{
	public enum TileType
	{
		City = 1,
		GuardPost = 2,
	}

	public List<int>			_defenseMonsterList = new List<int>();
	public int			_id;
	public int			_name;
	public int			_otherWorldId;
	public TileType			_tileType;
	public int			_tileValue;
	public int			_type;
}
