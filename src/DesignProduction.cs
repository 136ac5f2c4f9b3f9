/*
 * Holds one production row: level, needed industry, an int-to-int need list, produced item and
 * amount, limit count and fuel penalty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignProduction
{
	public int			_fuelPenalty;
	public int			_index;
	public int			_level;
	public int			_limitCount;
	public int			_needIndustry;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	public int			_productionItem;
	public int			_productionItemValue;
	public int			_productionType;
}
