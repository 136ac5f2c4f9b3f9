/*
 * Data-only recruit entry: a character id and grade, an item map, and a sale item type with a long
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterRecruit
{
	public int			_charId;
	public int			_grade;
	public int			_index;
	public Dictionary<int, int>			_recruitItemList = new Dictionary<int, int>();
	public int			_saleItemType;
	public long			_saleItemValue;
}
