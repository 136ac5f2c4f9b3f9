/*
 * Holds one honor level's design values, with points, limits, rewards, world explore values and
 * sprite fields. GetExpValue measures progress within the level from _prevPoint up to _point, and
 * the float overload builds on the out-parameter overload. AddGradeIcon and AddMonsterIcon set a
 * UISprite from the main and card sprite fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignHonor
{
	public string			_atlas;
	public string			_backAtlas;
	public string			_backFolder;
	public string			_backImage;
	public string			_cardAtlas;
	public string			_cardFolder;
	public string			_cardImage;
	public string			_folder;
	public int			_getIndustryPoint;
	public byte			_honorLevel;
	public int			_honorVestiture;
	public string			_image;
	public int			_index;
	public short			_maxCamp;
	public int			_maxDungeon;
	public int			_maxEssence;
	public int			_maxExplore;
	public int			_name;
	public int			_point;
	public int			_prevPoint;
	public Dictionary<int, int>			_rewardItemList = new Dictionary<int, int>();
	public byte			_subHonorLevel;
	public int			_subName;
	public List<int>			_worldExploreDownPoint = new List<int>();
	public int			_worldExplorePrice;
	public List<int>			_worldExploreUpPoint = new List<int>();

	/// <summary>
	/// Points gained inside this honor level and the points the level spans.
	/// </summary>
	public void GetExpValue(int honorPoint, out int curPoint, out int maxPoint)
	{
		// Points below _prevPoint clamp to 0: with _prevPoint 100 and _point 300, honorPoint 50
		// gives 0 of 200, and 180 gives 80 of 200.
		curPoint = Math.Max(0, honorPoint - _prevPoint);
		maxPoint = _point - _prevPoint;
	}

	/// <summary>
	/// How far honorPoint lies inside this level, from 0 to 1.
	/// </summary>
	public float GetExpValue(int honorPoint)
	{
		int curPoint, maxPoint;
		GetExpValue(honorPoint, out curPoint, out maxPoint);
		// A level spanning zero or fewer points counts as full, which also avoids dividing by
		// zero.
		if (maxPoint <= 0)
		{
			return 1.0f;
		}
		// Capped at 1: 400 points on that level gives 300 / 200, returned as 1.
		return Math.Min(1.0f, (float)curPoint / (float)maxPoint);
	}

	public void AddGradeIcon(UISprite sprite)
	{
		sprite.atlas = ResManager.GetAtlas(_folder, _atlas);
		sprite.spriteName = _image;
	}

	public void AddMonsterIcon(UISprite sprite)
	{
		sprite.atlas = ResManager.GetAtlas(_cardFolder, _cardAtlas);
		sprite.spriteName = _cardImage;
	}
}
