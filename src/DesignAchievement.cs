using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAchievement
{
	public enum eAchievementType
	{
		battleEssence,
		battlePvp,
		battleWin,
		catching,
		expedition,
		greeting,
		openWorld,
		pub,
	}

	/// <summary>
	/// Key of the row: type name and level, as TableManager.getAchievement builds it.
	/// </summary>
	public string _globalID
	{
		get { return string.Format("{0}_{1}", _type.ToString(), _level); }
	}

	public int			_goal;
	public string			_identifier;
	public short			_level;
	public eAchievementType			_type;
}
