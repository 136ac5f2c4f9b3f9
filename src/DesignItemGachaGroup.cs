/*
 * Holds one gacha group entry: a group id, an item id and a seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemGachaGroup
{
	public int			_groupId;
	public int			_itemId;
	public int			_itemSeed;
}
