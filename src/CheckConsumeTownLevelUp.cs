using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of raising the town to the given town row: its change items.
/// </summary>
public class CheckConsumeTownLevelUp : CheckConsume
{
	public void init(DesignTown town, PopupBase parentPopup)
	{
		clear();

		if (town != null)
		{
			foreach (KeyValuePair<int, int> need in town._needChangeItemList)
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
