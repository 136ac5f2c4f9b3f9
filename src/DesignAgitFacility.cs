/*
 * Data-only record of an agit facility, with no logic: sprite fields, build flags and limits,
 * needed items, tools, job stat and town grade, work and reward values, and timing ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAgitFacility
{
	public string			_atlas;
	public int			_buildItemRewardValue;
	public int			_canBuild;
	public bool			_canDemolish;
	public int			_canMaxBuild;
	public int			_description;
	public int			_facilityActivationTime;
	public string			_folder;
	public int			_id;
	public string			_image;
	public int			_maxAllianceCount;
	public int			_name;
	/// <summary>
	/// This int-to-int map is created empty with the object, so it can be read without a null check
	/// unless a caller replaces it.
	/// </summary>
	public Dictionary<int, int>			_needBuildItem = new Dictionary<int, int>();
	public int			_needItemValue;
	public int			_needJobStat;
	public List<int>			_needToolItemType = new List<int>();
	public int			_needToolItemValue;
	public int			_needTownGrade;
	public int			_skillId;
	public int			_toolRewardValue;
	public int			_type;
	public int			_workCompleteTime;
	public int			_workRewardValue;
}
