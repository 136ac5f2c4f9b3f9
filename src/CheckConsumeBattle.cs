using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of a battle in a world: the fight items of the world row. The gold among them is what a
/// boss battle's finder pays through the purchase popup.
/// </summary>
public class CheckConsumeBattle : CheckConsume
{
	public void init(Battle.BattleType battleType, int worldId, PopupBase parentPopup, int monsterId, short helpCount)
	{
		clear();

		DesignWorld world = TableManager.Instance.GetWorld(worldId);
		if (world != null)
		{
			foreach (KeyValuePair<int, int> need in world._needFightItemList)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(need.Key);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = need.Value });
			}
		}

		updateItemCondition(parentPopup);
	}

	/// <summary>The gold this battle needs (item 1 among the fight items).</summary>
	public long getGoldCondition()
	{
		long gold = _goldCondition;
		foreach (ItemConditionData condition in _listItemCondition)
		{
			if (condition._designItem._index == 1)
				gold += condition._count;
		}
		return gold;
	}
}
