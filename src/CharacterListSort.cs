using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sort and filter state of a character list: sort by grade, level or name (each mode keeps its own
/// direction and flips it on every press), filter by job type (1 battle, 2 explorer, 3 support).
/// </summary>
public class CharacterListSort : MonoBehaviour
{
	public enum listSort : int { grade = 0, level, name, max };
	public enum listFilter : int { All = 0, Battle, Explorer, Support, max };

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
			Character character = data as Character;
			if (character == null)
				continue;

			if (_Filter != listFilter.All && _Filter != listFilter.max)
			{
				DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(character.getDesignData()._job);
				if (job == null || job._type != (int)_Filter)
					continue;
			}

			sortList.Add(character);
		}

		int direction = _SortAscending[(int)_Sort] ? 1 : -1;
		sortList.Sort((a, b) => direction * Compare(a as Character, b as Character));

		_SortList = sortList;
	}

	private int Compare(Character a, Character b)
	{
		int value = 0;
		switch (_Sort)
		{
			case listSort.grade: value = a._grade.CompareTo(b._grade); break;
			case listSort.level: value = a._level.CompareTo(b._level); break;
			case listSort.name: value = string.Compare(a.getName(), b.getName(), StringComparison.Ordinal); break;
		}

		if (value == 0)
			value = a._idx.CompareTo(b._idx);

		return value;
	}
}
