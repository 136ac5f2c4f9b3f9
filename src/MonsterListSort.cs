using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sort and filter state of a monster list: sort by grade, level or name (each mode keeps its own
/// direction and flips it on every press), filter by attribute (1 red .. 5 black).
/// </summary>
public class MonsterListSort : MonoBehaviour
{
	public enum listSort : int { grade = 0, level, name, max };
	public enum listFilter : int { All = 0, Red, Blue, Green, White, Black, max };

	public listSort _Sort = listSort.grade;
	public listFilter _Filter = listFilter.All;
	public List<BaseObject> _SortList = new List<BaseObject>();

	public bool[] _SortAscending = new bool[(int)listSort.max];

	public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] ^= true;
	}

	public void filter(listFilter type)
	{
		_Filter = type;
	}

	public void SortAndFilter()
	{
		List<BaseObject> sortList = new List<BaseObject>();

		foreach (BaseObject data in _SortList)
		{
			Monster monster = data as Monster;
			if (monster == null)
				continue;

			if (_Filter != listFilter.All && _Filter != listFilter.max && monster.getDesignData()._attribute != (int)_Filter)
				continue;

			sortList.Add(monster);
		}

		int direction = _SortAscending[(int)_Sort] ? 1 : -1;
		sortList.Sort((a, b) => direction * Compare(a as Monster, b as Monster));

		_SortList = sortList;
	}

	private int Compare(Monster a, Monster b)
	{
		int value = 0;
		switch (_Sort)
		{
			case listSort.grade: value = a.getDesignData()._grade.CompareTo(b.getDesignData()._grade); break;
			case listSort.level: value = a.getLevel().CompareTo(b.getLevel()); break;
			case listSort.name: value = string.Compare(a.getName(), b.getName(), StringComparison.Ordinal); break;
		}

		if (value == 0)
			value = a._idx.CompareTo(b._idx);

		return value;
	}
}
