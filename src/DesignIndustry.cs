using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignIndustry
{
	public enum FunctionType
	{
		Character_Attack = 0,
		Character_Job = 1,
		Character_Management = 2,
		Character_Search = 3,
		Character_Sell = 4,
		Dungeon_Report = 5,
		Essence_Production_Accum = 6,
		Essence_Production_Count = 7,
		Essence_Production_Time = 8,
		Monster_Grade_Catch = 9,
		Monster_Sell = 10,
		TownFacility = 11,
	}

	public string			_atlas;
	public string			_backAtlas;
	public string			_backFolder;
	public string			_backImage;
	public int			_desc;
	public string			_folder;
	public int			_formatType;
	public List<int>			_functionCondition = new List<int>();
	public int			_functionPlus;
	public FunctionType			_functionType;
	public int			_functionValue;
	public string			_image;
	public int			_index;
	public int			_levelDesc;
	public int			_maxLevel;
	public int			_name;
	public int			_needIndustryPoint;
	public List<int>			_openIndustryList = new List<int>();
	public int			_promotionType;

	/// <summary>
	/// The function value at an industry level: functionValue at level 1 and functionPlus more for
	/// each level above. Formats other than 0 keep a rate in hundredths of a percent: it is given
	/// as a percent for display and as a fraction otherwise (150 is 1.5 or 0.015).
	/// </summary>
	public decimal GetIndustryFunctionValue(byte level, bool isDisplay)
	{
		if (0 == level)
		{
			return 0.0m;
		}
		decimal value = _functionValue + _functionPlus * (level - 1);
		if (0 == _formatType)
		{
			return value;
		}
		return isDisplay ? value / 100.0m : value / 10000.0m;
	}
}
