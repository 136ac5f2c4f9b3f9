using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of a battle to occupy an essence: the need item and count of its production row.
/// </summary>
public class CheckConsumeEssenceOccupy : CheckConsume
{
	public void init(PopupBase parentPopup, int essenceId)
	{
		clear();

		DesignEssenceProduction production = TableManager.Instance.getEssenceProduction(essenceId);
		if (production != null)
		{
			DesignItem designItem = TableManager.Instance.GetDesignItem(production._needItemType);
			if (designItem != null && production._needItemValue > 0)
				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = production._needItemValue });
		}

		updateItemCondition(parentPopup);
	}
}
