using System;
using System.Collections.Generic;

/// <summary>
/// A dungeon the player holds. Size, style, resource and relic grow with each extension step
/// from the design row's base values.
/// </summary>
[Serializable]
public class Dungeon
{
	public long _idx;
	public int _dungeonId;
	public int _worldId;
	public short _extend;
	public long _monSlot1;
	public long _monSlot2;
	public long _monSlot3;
	public long _charSlot1;
	public short _expeditionCount;
	public int _reservesRemain;
	public int _reservesLimit;

	public DesignDungeon GetDesignDungeon()
	{
		return TableManager.Instance.GetDungeon(_dungeonId);
	}

	public int GetSize()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._size + design._growSize * _extend;
	}

	public int GetStyle()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._style + design._growStyle * _extend;
	}

	public int GetResource()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._resource + design._growResource * _extend;
	}

	public int GetRelic()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._relic + design._growRelic * _extend;
	}

	// The value at the last extension step of the dungeon's grade.
	public int GetMaxResource()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._resource + design._growResource * GetMaxExtend(design);
	}

	public int GetMaxRelic()
	{
		DesignDungeon design = GetDesignDungeon();
		return design._relic + design._growRelic * GetMaxExtend(design);
	}

	private int GetMaxExtend(DesignDungeon design)
	{
		DesignDungeonGrade grade = design.GetDesignDungeonGrade();
		return (grade == null) ? _extend : Math.Max((int)_extend, grade._maxExtend);
	}

	// A dungeon with reservations whose remaining count has run out.
	public bool EmptyReserves()
	{
		DesignDungeon design = GetDesignDungeon();
		return design != null && 0 < design._reserves && _reservesRemain < 1;
	}

	public List<long> GetMonsterIdxList()
	{
		return new List<long>() { _monSlot1, _monSlot2, _monSlot3 };
	}

	/// <summary>
	/// The crowd state: the placed monsters' adventurer values (with the popular bonus, scaled by
	/// the condition penalty in 1/10000) plus the style, as a percentage of the size.
	/// </summary>
	public DesignDungeonState GetDungeonState()
	{
		int score = 0;
		foreach (long monsterIdx in GetMonsterIdxList())
		{
			Monster monster = Global.Instance.GetInventory().GetMonsterData(monsterIdx);
			if (monster == null)
			{
				continue;
			}
			DesignMonsterConditionPenalty penalty = monster.GetDesignMonsterConditionPenalty(this);
			DesignMonster designMonster = monster.getDesignData();

			int value = designMonster._maxAdventurerValue;
			if (Global.Instance.GetInventory().isPopularMonster(designMonster._index))
			{
				value += designMonster._maxAdventurerPopularValue;
			}
			score += (int)Math.Truncate(value * penalty._penalty / 10000.0 + 0.005);
		}
		score += GetStyle();

		int size = GetSize();
		int progress = (size < 1) ? 0 : (int)Math.Truncate(((double)score / size) * 100 + 0.005);
		return TableManager.Instance.GetDungeonState(progress);
	}
}
