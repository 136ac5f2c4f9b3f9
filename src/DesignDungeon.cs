/*
 * Holds one dungeon's design values, such as stats with growth and penalty values, costs, item
 * maps and lists, remodel links and an album flag. It adds helpers that resolve related rows
 * through TableManager.Instance and put the dungeon's sprite on UI widgets. GetDesignDungeonGrade
 * looks a row up by _dungeonGrade, GetDesignDungeonExtend by _needExtendItemType plus a
 * caller-given level, and GetAttributeSpriteName by _attribute. These helpers dereference
 * TableManager.Instance, so it must exist when they run, and SetDungeonIcon takes its atlas from
 * ResManager.GetAtlas using _folder and _atlas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeon
{
	public enum Type
	{
		Normal,
		Fortress,
		Special,
	}

	public Dictionary<int, int>			_adventurerList = new Dictionary<int, int>();
	public string			_atlas;
	public int			_attribute;
	public List<int>			_buffSkillList = new List<int>();
	public List<int>			_canRemodelingDungeonIdList = new List<int>();
	public int			_closeAdsPercentage;
	public List<int>			_defaultMonsterList = new List<int>();
	public int			_dungeonGrade;
	public int			_dungeonType;
	public string			_folder;
	public Dictionary<int, int>			_getCloseBonusItemType = new Dictionary<int, int>();
	public Dictionary<int, int>			_getCloseItemList = new Dictionary<int, int>();
	public int			_growRelic;
	public int			_growResource;
	public int			_growSize;
	public int			_growStyle;
	public int			_honorLevel;
	public string			_image;
	public int			_index;
	public bool			_isAlbum;
	public int			_name;
	public int			_needCloseGold;
	public int			_needExtendItemType;
	public Dictionary<int, int>			_needFightItemList = new Dictionary<int, int>();
	public int			_needHonor;
	public int			_needIndustryType;
	public int			_needIndustryValue;
	public Dictionary<int, int>			_needRemodelingItemList = new Dictionary<int, int>();
	public int			_relic;
	public int			_relicPenalty;
	public int			_relicType;
	public int			_remodelingPrevDungeonId;
	public int			_reserves;
	public int			_resource;
	public int			_resourcePenalty;
	public int			_resourceType;
	public int			_size;
	public int			_style;
	/// <summary>
	/// This _type holds the Type enum, while _dungeonType above is a separate plain int.
	/// </summary>
	public Type			_type;
	public List<int>			_visitItemSeed = new List<int>();
	public List<int>			_visitItemTypeList = new List<int>();
	public List<int>			_visitItemValue = new List<int>();
	public int			_visitSkipTurn;

	public DesignDungeonGrade GetDesignDungeonGrade()
	{
		// The lookup result is returned as is, with no check of its own.
		return TableManager.Instance.GetDungeonGrade(_dungeonGrade);
	}

	/// <summary>
	/// The extension row of the given extend level for this dungeon's extend type.
	/// </summary>
	public DesignDungeonExtend GetDesignDungeonExtend(int extend)
	{
		// The dungeon supplies only the type and the caller supplies the level, so one dungeon
		// yields a different row for each extend level.
		return TableManager.Instance.GetDungeonExtend(_needExtendItemType, extend);
	}

	public string GetAttributeSpriteName()
	{
		DesignAttribute attribute = TableManager.Instance.GetAttribute(_attribute);
		// An unknown _attribute gives string.Empty instead of failing on a null row.
		if (null == attribute)
		{
			return string.Empty;
		}
		return attribute._image;
	}

	/// <summary>
	/// Sets the dungeon's image on the sprite, and on the button's normal state when one is given.
	/// </summary>
	public void SetDungeonIcon(UISprite sprite, UIButton button = null)
	{
		// The sprite is dereferenced without a check, so it must not be null; only the button is
		// optional.
		sprite.atlas = ResManager.GetAtlas(_folder, _atlas);
		sprite.spriteName = _image;
		if (null != button)
		{
			button.normalSprite = _image;
		}
	}
}
