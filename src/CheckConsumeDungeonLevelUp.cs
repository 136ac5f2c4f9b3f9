using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of extending a dungeon to the level of the extend row: its items.
/// </summary>
public class CheckConsumeDungeonLevelUp : CheckConsume
{
	public void init(DesignDungeonExtend extend, PopupBase parentPopup)
	{
		clear();

		if (extend != null)
		{
			foreach (KeyValuePair<int, int> need in extend._needItemList)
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
