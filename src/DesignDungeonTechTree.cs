using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonTechTree
{
	public Dictionary<int, int>			_positionList = new Dictionary<int, int>();
	public int			_type;

	/// <summary>
	/// Fills every position from 1 up to the highest one used, and at least the tree's 15 (five rows
	/// of three, which DungeonRemodel reads), with 0 (an empty slot), so the tree lists each position
	/// in order.
	/// </summary>
	public void Normalize()
	{
		int maxPosition = 15;
		foreach (int position in _positionList.Keys)
		{
			maxPosition = Math.Max(maxPosition, position);
		}
		Dictionary<int, int> list = new Dictionary<int, int>();
		for (int position = 1; position <= maxPosition; position++)
		{
			int dungeonId = 0;
			_positionList.TryGetValue(position, out dungeonId);
			list.Add(position, dungeonId);
		}
		_positionList = list;
	}
}
