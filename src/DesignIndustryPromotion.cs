/*
 * Data-only record of a type and a nested map from int keys to int-to-int maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignIndustryPromotion
{
	public Dictionary<int, Dictionary<int, int>>			_promotionItemList = new Dictionary<int, Dictionary<int, int>>();
	public int			_type;
}
