using System.Collections.Generic;

/// <summary>
/// Sorts battle object lists in place. Every order ends on the slot (or the list position), so two
/// runs of the same battle always give the same order.
/// </summary>
public static class BattleObjectSort
{
	public static void SortBySlotAsc(List<BattleObject> list)
	{
		list.Sort((a, b) => a._slot.CompareTo(b._slot));
	}

	/// <summary>
	/// Lowest current hp first, then lowest slot.
	/// </summary>
	public static void SortBySlotHpAsc(List<BattleObject> list)
	{
		list.Sort((a, b) =>
		{
			int result = a._curHp.CompareTo(b._curHp);
			return (0 != result) ? result : a._slot.CompareTo(b._slot);
		});
	}

	/// <summary>
	/// Before placement: the shortest attack distance goes first (to the front); equal distances
	/// keep their list order.
	/// </summary>
	public static void SortByStartPosition(List<BattleObject> list)
	{
		List<BattleObject> order = new List<BattleObject>(list);
		list.Sort((a, b) =>
		{
			int result = a._data.getAttackDistance().CompareTo(b._data.getAttackDistance());
			return (0 != result) ? result : order.IndexOf(a).CompareTo(order.IndexOf(b));
		});
	}

	/// <summary>
	/// Orders the enemy list by the fight function's target priorities, the first priority deciding
	/// first. Dead units go last. Near is seen from the caster's side: a player-1 caster stands on
	/// the small-x side, so the enemy with the smallest x is nearest.
	/// </summary>
	public static void SortByPriority(List<BattleObject> list, DesignFightFunction designFightFunction, bool isPlayer1, decimal time)
	{
		list.Sort((a, b) =>
		{
			int result = a.isDeath(time).CompareTo(b.isDeath(time));
			if (0 != result)
			{
				return result;
			}

			foreach (byte priority in designFightFunction._targetPriorityList)
			{
				switch ((BattleTargetPriority)priority)
				{
				case BattleTargetPriority.Near:
					result = isPlayer1 ? a._pos.x.CompareTo(b._pos.x) : b._pos.x.CompareTo(a._pos.x);
					break;
				case BattleTargetPriority.Far:
					result = isPlayer1 ? b._pos.x.CompareTo(a._pos.x) : a._pos.x.CompareTo(b._pos.x);
					break;
				case BattleTargetPriority.LowHp:
					result = a._curHp.CompareTo(b._curHp);
					break;
				case BattleTargetPriority.HighHp:
					result = b._curHp.CompareTo(a._curHp);
					break;
				case BattleTargetPriority.FightType:
					result = GetFightTypeRank(designFightFunction, a).CompareTo(GetFightTypeRank(designFightFunction, b));
					break;
				default:
					result = 0;
					break;
				}

				if (0 != result)
				{
					return result;
				}
			}

			return a._slot.CompareTo(b._slot);
		});
	}

	// Position of the unit's fight type in _targetFightTypePriorityList; types not listed come last.
	private static int GetFightTypeRank(DesignFightFunction designFightFunction, BattleObject obj)
	{
		int rank = designFightFunction._targetFightTypePriorityList.IndexOf(obj._data.getFightType());
		return (rank < 0) ? designFightFunction._targetFightTypePriorityList.Count : rank;
	}
}
