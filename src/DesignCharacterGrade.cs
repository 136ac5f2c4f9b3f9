/*
 * Data-only record of a character grade: its max level, item and skill slot counts, sale price,
 * three gacha effect probabilities, and sprite, label and color strings for battle, explore and
 * manage stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterGrade
{
	public string			_atlas;
	/// <summary>
	/// Color and label values are kept as strings; this class does not parse them.
	/// </summary>
	public string			_battleStatBackgroundColor;
	public string			_battleStatStaticLabel;
	public string			_battleStatStatLabel;
	public string			_exploreStatBackgroundColor;
	public string			_exploreStatStaticLabel;
	public string			_exploreStatStatLabel;
	public string			_folder;
	public int			_gachaEffectProbability1;
	public int			_gachaEffectProbability2;
	public int			_gachaEffectProbability3;
	public int			_grade;
	public string			_image;
	public int			_itemSlot;
	public string			_levelLabel;
	public string			_manageStatBackgroundColor;
	public string			_manageStatStaticLabel;
	public string			_manageStatStatLabel;
	public int			_maxLevel;
	public int			_name;
	public string			_nameLabel;
	public int			_salePrice;
	public int			_skillSlot;
}
