using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of investing in a union up to the given level: the items of that level's invest row.
/// </summary>
public class CheckConsumeUnionLevelUp : CheckConsume
{
	public void init(DesignUnionLevel unionLevel, int level, PopupBase parentPopup)
	{
		clear();

		DesignUnionLevel.DesignInvest invest = null;
		if (unionLevel != null && unionLevel._InvestList.TryGetValue(level, out invest))
		{
			foreach (KeyValuePair<int, int> need in invest._needItemList)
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
