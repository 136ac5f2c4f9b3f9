/*
 * Data-only store entry: honor, an item type and value, a needed item type and value, and a seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignGeneralStore
{
	public short			_honor;
	public int			_index;
	public int			_itemType;
	public int			_itemValue;
	public int			_needItemType;
	public int			_needItemValue;
	public int			_seed;
}
