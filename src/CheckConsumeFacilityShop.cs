using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of building a facility: the build price of its row.
/// </summary>
public class CheckConsumeFacilityShop : CheckConsume
{
	public void init(DesignFacility facility, PopupBase parentPopup)
	{
		clear();

		if (facility != null)
		{
			foreach (KeyValuePair<int, int> need in facility._buildItemPrice)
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
