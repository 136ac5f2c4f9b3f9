using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of raising a world camp to the given level: the items of the level row.
/// </summary>
public class CheckConsumeCampLevelUp : CheckConsume
{
	public void init(DesignWorldCampLevel.Level nextLevel, PopupBase parentPopup)
	{
		clear();

		if (nextLevel != null)
		{
			foreach (KeyValuePair<int, int> need in nextLevel._needItemList)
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
