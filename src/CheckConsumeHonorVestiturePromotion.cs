using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of an honor vestiture promotion: the items of the vestiture row. It has no popup of its
/// own, so it keeps no tool tip.
/// </summary>
public class CheckConsumeHonorVestiturePromotion : CheckConsume
{
	public void init(DesignHonorVestiture honorVestiture)
	{
		clear();

		if (honorVestiture != null)
		{
			for (int i = 0; i < honorVestiture._needItemTypeList.Count && i < honorVestiture._needItemValueList.Count; i++)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(honorVestiture._needItemTypeList[i]);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = honorVestiture._needItemValueList[i] });
			}
		}

		updateItemCondition(null);
	}
}
