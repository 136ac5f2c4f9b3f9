using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of one attendance at a sanctum: the material item and count it asks; check(count) is
/// the cost of count attendances.
/// </summary>
public class CheckConsumeSanctumAttend : CheckConsume
{
	public void init(int materialItemType, int materialItemValue, PopupBase parentPopup)
	{
		clear();

		DesignItem designItem = TableManager.Instance.GetDesignItem(materialItemType);
		if (designItem != null && materialItemValue > 0)
			_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = materialItemValue });

		updateItemCondition(parentPopup);
	}

	/// <summary>The check for craftCount crafts: every need counted craftCount times.</summary>
	public eResult check(int craftCount)
	{
		if (craftCount < 1)
			craftCount = 1;

		if (_goldCondition > 0 && Global.Instance._GameData._gold < _goldCondition * craftCount)
			return eResult.result_require_Gold;

		for (int i = 1; i <= _listItemCondition.Count; ++i)
		{
			eResult result = checkItemSlot(i, craftCount);
			if (result != eResult.result_Completed)
				return result;
		}

		return eResult.result_Completed;
	}
}
