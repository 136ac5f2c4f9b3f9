using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of promoting a character to the grade of the promotion row: its gold price and its six
/// item slots (a slot with no item or no count needs nothing).
/// </summary>
public class CheckConsumeCharacterPromotion : CheckConsume
{
	public void init(DesignCharacterPromotion promotion, PopupBase parentPopup)
	{
		clear();

		if (promotion != null)
		{
			_goldCondition = promotion._price;

			int[] items = { promotion._item1, promotion._item2, promotion._item3, promotion._item4, promotion._item5, promotion._item6 };
			int[] counts = { promotion._itemCount1, promotion._itemCount2, promotion._itemCount3, promotion._itemCount4, promotion._itemCount5, promotion._itemCount6 };
			for (int i = 0; i < items.Length; i++)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(items[i]);
				if (designItem == null || counts[i] < 1)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = counts[i] });
			}
		}

		updateItemCondition(parentPopup);
	}
}
