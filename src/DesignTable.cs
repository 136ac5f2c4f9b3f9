/*
 * Plain record classes whose public fields hold rows of design data, plus a decimal two-component
 * vector struct. Apart from the struct's constructor, the only behavior is
 * DesignMonsterConditionPenalty.getCard and DesignMonsterGrade's two color getters. The color
 * getters parse comma-separated integer strings into Unity colors. Every other type is a field bag
 * with no checks of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// Value type, so assigning or passing it copies both decimal components.
/// </summary>
public struct DecimalVector2
{
	public decimal x, y;
	
	public DecimalVector2(decimal _x, decimal _y)
	{
		x = _x;
		y = _y;
	}
}

public class DesignGameConfig
{
	public string		_name;
	public string		_value;
};

public class DesignGuildVote
{
	public int	_day;
	public int	_rate;
}

public class DesignLanguage
{
	public int			_index;
	public string		_string;
	
}

public class DesignMonster
{
	public enum BossType
	{
		None,
		WorldBoss,
		CubeBoss,
		OtherWorldBoss,
	}
	public int			_index;
	public int			_name;
	public int			_grade;
	public byte			_fightType;
	public int			_attribute;
	public int			_salePrice;
	public int			_level;
	public int			_honorLevel;
	
	public int			_invasionSeed;
	public int			_nature;
	public int			_size;
	public int			_type;
	public int			_camp;
	public int			_popularSeed;
	public int			_intimacyPlus;

	// Status
	public int			_attackType = 0;
	public int			_hp = 0;
	public int			_attack = 0;
	public int			_attack_p = 0;
	public int			_attack_m = 0;
	public int			_defense = 0;
	public int			_moveSpeed = 0;
	
	public float		_attackSpeed = 0.0f;
	
	public int			_attackDistance = 0;
	public int			_criticalChance = 0;
	public int			_criticalDamage = 0;

	public int			_baseSkill = 0;

	// Pattern
	public int			_skill1;
	public int			_skill2;
	public int			_skill3;
	public int			_skill4;
	public int			_skill5;

	public string		_spineFolder;
	public string		_spineData;
	public string		_folder;
	public string		_atlas;
	public string		_image;
	
	public int			_monsterSize;
	public float		_effectSize;
	
	public int			_capturePercentage;
	public int			_reCapturePercentage;
	public BossType		_isBoss;
	public int			_presentItemType;
	public int			_presentItemValue;
	public int			_maxAdventurerValue;
	public int			_maxAdventurerPopularValue;
	
	public byte			_enchantLevel;
	public byte			_skillLevel;
	public int			_rewardMonster;

	/// <summary>
	/// Each collection is created empty with its instance, so a freshly built monster can be filled
	/// without a null check.
	/// </summary>
	public Dictionary<int, int>			_likeList = new Dictionary<int, int>();
	public Dictionary<int, int>			_dislikeList = new Dictionary<int, int>();
	public List<int>					_skillList = new List<int>();
	public Dictionary<int, int>			_adventurerList = new Dictionary<int, int>();
	public Dictionary<int, int>			_strikeItemList = new Dictionary<int, int>();
	public Dictionary<int, int>			_popularAdventurerList = new Dictionary<int, int>();		
	public List<int>					_friendMonsterList = new List<int>();
	public Dictionary<int, int>			_needFightItemList = new Dictionary<int, int>();
	public bool							_isAlbum;
	public short						_skipBattle;
}

public class DesignMonsterCondition
{
	public int			_index;
	public int			_day1;
	public int			_day2;
	public int			_day3;
	public int			_day4;
	public int			_day5;
	public int			_day6;
	public int			_day7;
	public int			_day8;
	public int			_day9;
	public int			_day10;
	public int			_day11;
	public int			_day12;
	public int			_day13;
	public int			_day14;
	
	/// <summary>
	/// Fixed at 14 slots, indices 0 to 13, and allocated apart from the numbered day fields;
	/// nothing in this class copies values between the two.
	/// </summary>
	public int[]		_day = new int[14];
}

public class DesignMonsterConditionPenalty
{
	public int			_index;
	public string		_folder;
	public string		_atlas;
	public string		_image;
	public string		_outlineFolder;
	public string		_outlineAtlas;
	public string		_outlineImage;
	public string		_tabFolder;
	public string		_tabAtlas;
	public string		_tabImage;
	public int			_penalty;
	public int			_name;

	/// <summary>
	/// Returns the outline image name, not _image.
	/// </summary>
	public string getCard()
	{
		return _outlineImage;
	}
};

public class DesignMonsterConditionFeedback
{
	public int			_index;
	public int			_range;
	public int			_value;
	public string		_folder;
	public string		_atlas;
	public string		_image;
};

public class DesignMonsterNature
{
	public int			_index;
	public int			_name;
};

public class DesignMonsterSize
{
	public int			_index;
	public int			_name;
};

public class DesignMonsterType
{
	public int			_index;
	public int			_name;
};

public class DesignMonsterGrade
{
	public int			_index;
	public int			_name;
	public string		_folder;
	public string		_atlas;
	public string		_image;
	public string		_gradeImageFolder;
	public string		_gradeImageAtlas;
	public string		_gradeImage;
	public string		_levelLabel;
	public string		_nameLabel;
	public string		_battleStatBackgroundColor;
	public string		_battleStatStatLabel;
	public string		_battleStatStaticLabel;
	public string		_manageStatBackgroundColor;
	public string		_manageStatStatLabel;
	public string		_manageStatStaticLabel;
	
	/// <summary>
	/// Splits the string on commas and drops empty pieces, then parses each of the first three as
	/// an int and divides it by 255. For "255,128,0" this gives (1, 0.502, 0) with alpha 1. Missing
	/// parts leave their channel at 0, and pieces after the third are ignored. A non-numeric piece
	/// makes int.Parse throw, and values over 255 give channels above 1.
	/// </summary>
	public Color getBattleBackgroundColor()
	{
		string[] result = _battleStatBackgroundColor.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		float[] color = new float[3];
		for (int i = 0; i < result.Length; i++)
		{
			// Stops at the fourth piece so the three-slot array is never overrun.
			if (2 < i )
			{
				break;
			}
			int c = int.Parse(result[i]);
			// The float divisor keeps this from being integer division, so 128 maps to about 0.502
			// rather than 0.
			color[i] = c / 255.0f;
		}
		return new Color(color[0], color[1], color[2]);
	}
	
	/// <summary>
	/// Same parsing as getBattleBackgroundColor, applied to the manage-stat color string: "0,0,255"
	/// yields pure blue, and an empty string yields black.
	/// </summary>
	public Color getManageBackgroundColor()
	{
		string[] result = _manageStatBackgroundColor.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
		float[] color = new float[3];
		for (int i = 0; i < result.Length; i++)
		{
			if (2 < i)
			{
				break;
			}
			int c = int.Parse(result[i]);
			color[i] = c / 255.0f;
		}
		return new Color(color[0], color[1], color[2]);
	}
};

public class DesignCamp
{
	public int			_index;
	public int			_name;
};
