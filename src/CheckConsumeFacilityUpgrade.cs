using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of raising a facility to the level of the level row: its items.
/// </summary>
public class CheckConsumeFacilityUpgrade : CheckConsume
{
	public void init(DesignFacilityLevel facilityLevel, PopupBase parentPopup)
	{
		clear();

		if (facilityLevel != null)
		{
			foreach (KeyValuePair<int, int> need in facilityLevel._needItemList)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(need.Key);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = need.Value });
			}
		}

		updateItemCondition(parentPopup);
	}
}
