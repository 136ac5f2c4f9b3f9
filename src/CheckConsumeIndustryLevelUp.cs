using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of promoting an industry to the given level: the items of that level in the promotion
/// row (none for a locked level).
/// </summary>
public class CheckConsumeIndustryLevelUp : CheckConsume
{
	public void init(DesignIndustryPromotion promotion, int level, PopupBase parentPopup)
	{
		clear();

		Dictionary<int, int> needItemList = null;
		if (promotion != null && promotion._promotionItemList.TryGetValue(level, out needItemList))
		{
			foreach (KeyValuePair<int, int> need in needItemList)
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
