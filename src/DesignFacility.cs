/*
 * Data-only record of a town facility: build type and item price, limits, needed adventurers,
 * industry and town grade, reward type, value and turn, and sprite fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFacility
{
	public enum BuildType
	{
		Etc,
		EventRoot,
		Profit,
		Special,
	}

	// Values of "type" in facility.xml (FacilityMenu opens the alchemy popup for 8, the second facility popup for 11).
	public enum TownFacilityType
	{
		Factory = 8,
		Alien = 11,
	}

	public string			_atlas;
	public Dictionary<int, int>			_buildItemPrice = new Dictionary<int, int>();
	/// <summary>
	/// _buildType uses the BuildType enum, while _type and _productionType stay plain ints.
	/// </summary>
	public BuildType			_buildType;
	public bool			_canDemolish;
	public int			_canMaxBuild;
	public int			_description;
	public string			_folder;
	public int			_getMoney;
	public string			_image;
	public int			_index;
	public int			_limitCount;
	public int			_name;
	public Dictionary<int, int>			_needAdventurer = new Dictionary<int, int>();
	public int			_needIndustry;
	public int			_needTownGrade;
	public int			_productionType;
	public int			_rewardItemType;
	public int			_rewardItemValue;
	public int			_rewardTurn;
	public int			_skillId;
	public int			_type;
}
