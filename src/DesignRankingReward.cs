/*
 * Holds one ranking reward row: byte type and reward type, condition, description, and two int
 * lists of reward items and values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRankingReward
{
	public enum eType
	{
		dailyGrade,
		weeklyGrade,
		weeklyPlay,
		weeklyRank,
	}

	public int			_description;
	public int			_index;
	public int			_rewardCondition;
	public List<int>			_rewardItem = new List<int>();
	public byte			_rewardType;
	public List<int>			_rewardValue = new List<int>();
	public byte			_type;
}
