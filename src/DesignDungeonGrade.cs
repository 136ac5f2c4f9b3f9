/*
 * Data-only record of a dungeon grade, returned by DesignDungeon.GetDesignDungeonGrade: sprite and
 * name fields, max extend, visit fee, and min and max bounds for repair price and invasion monster
 * grade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonGrade
{
	public string			_atlas;
	public string			_folder;
	public string			_image;
	public int			_index;
	public byte			_invasionMonsterGradeMax;
	public byte			_invasionMonsterGradeMin;
	public int			_maxExtend;
	public int			_name;
	public string			_nameLabel;
	public int			_repairPriceMax;
	public int			_repairPriceMin;
	public int			_visitFee;
}
