using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCube
{
	/// <summary>
	/// Highest cube level over all loaded rows.
	/// </summary>
	public static short		_cubeMaxLevel;

	public DayOfWeek			_dayOfWeek;
	public int			_desc;
	public int			_id;
	public short			_level;
	public int			_monsterID;
	public int			_name;
	public int			_neddHonor;
	public List<DesignCubeRandomReward>			_randomRewardList = new List<DesignCubeRandomReward>();
	public Dictionary<int, int>			_rewardList = new Dictionary<int, int>();
	public int			_sumSeed;

	/// <summary>
	/// Sprite name of the mark of the cube of a day of the week.
	/// </summary>
	public static string GetCubeMarkName(DayOfWeek dayOfWeek)
	{
		return string.Format("cube_mark_{0}", dayOfWeek.ToString().ToLower());
	}
}
