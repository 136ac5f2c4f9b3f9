using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of a battle: the fight items of the world row, or of the boss monster's row for a boss battle,
/// whose gold is multiplied by the boss fight money row of the help count. The gold among them is what a
/// boss battle's finder pays through the purchase popup.
/// </summary>
public class CheckConsumeBattle : CheckConsume
{
	public void init(Battle.BattleType battleType, int worldId, PopupBase parentPopup, int monsterId, short helpCount)
	{
		clear();

		Dictionary<int, int> needFightItemList = null;
		int goldMultiply = 1;
		if (battleType == Battle.BattleType.Battle_BossMonster_Ashwood || battleType == Battle.BattleType.Battle_BossMonster_Klaudteron)
		{
			DesignMonster monster = TableManager.Instance.GetMonster(monsterId);
			if (monster != null)
				needFightItemList = monster._needFightItemList;
			goldMultiply = TableManager.Instance.getBossMonsterFightMoney(helpCount)._multiply;
		}
		else
		{
			DesignWorld world = TableManager.Instance.GetWorld(worldId);
			if (world != null)
				needFightItemList = world._needFightItemList;
		}

		if (needFightItemList != null)
		{
			foreach (KeyValuePair<int, int> need in needFightItemList)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(need.Key);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = need.Value * (need.Key == 1 ? goldMultiply : 1) });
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
