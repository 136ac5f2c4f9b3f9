using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of enchanting a skill to the level of the given skill row: the items of that row.
/// </summary>
public class CheckConsumeEnchantSkill : CheckConsume
{
	public void init(DesignSkill nextSkill, PopupBase parentPopup)
	{
		clear();

		if (nextSkill != null)
		{
			for (int i = 0; i < nextSkill._needItemTypeList.Count && i < nextSkill._needItemValueList.Count; i++)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(nextSkill._needItemTypeList[i]);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = nextSkill._needItemValueList[i] });
			}
		}

		updateItemCondition(parentPopup);
	}
}
