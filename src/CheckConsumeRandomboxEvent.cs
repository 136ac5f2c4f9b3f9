using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of opening an event random box: the items of its row.
/// </summary>
public class CheckConsumeRandomboxEvent : CheckConsume
{
	public void init(DesignRandomboxEvent randomboxEvent, PopupBase parentPopup)
	{
		clear();

		if (randomboxEvent != null)
		{
			foreach (KeyValuePair<int, int> need in randomboxEvent._needItemList)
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
