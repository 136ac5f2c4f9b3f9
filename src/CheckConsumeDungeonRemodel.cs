using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of remodeling a dungeon: the remodeling items of its row.
/// </summary>
public class CheckConsumeDungeonRemodel : CheckConsume
{
	public void init(DesignDungeon designDungeon, PopupBase parentPopup)
	{
		clear();

		if (designDungeon != null)
		{
			foreach (KeyValuePair<int, int> need in designDungeon._needRemodelingItemList)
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
