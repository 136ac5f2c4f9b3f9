/*
 * Holds one union row: the condition to meet with its target, needed value, shown value and
 * description, plus the name, type and two sets of folder, atlas and image strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignUnion
{
	/// <summary>
	/// Values 0 to 20 follow the alphabetical order of the names; Have_Gold 21 to Battle_Win 24
	/// come after out of that order, so sorting by name doesn't give numeric order.
	/// </summary>
	public enum Condition
	{
		Again_Expendition_Count = 0,
		Battle_Boss = 1,
		Battle_Monster = 2,
		Battle_Remain_Healer_One = 3,
		Battle_Remain_Hp = 4,
		Book_Character = 5,
		Book_Monster = 6,
		Boss_Lose_Ashwood = 7,
		Boss_Lose_Crowd = 8,
		Character_Get = 9,
		Expedition_Win = 10,
		Find_Boss_Monster = 11,
		Find_Dungeon = 12,
		Get_Expendition_Gold = 13,
		Greeting = 14,
		Have_Facebook_Friend = 15,
		HonorInfo_Show = 16,
		Honor_LevelUp = 17,
		Monster_Catch = 18,
		Reset_Industry_Count = 19,
		Visit_Shop = 20,
		Have_Gold = 21,
		Intimacy_Area = 22,
		Pvp_WinCombo = 23,
		Battle_Win = 24,
	}

	public string			_atlas;
	public string			_atlas2;
	public int			_description;
	public string			_folder;
	public string			_folder2;
	public int			_id;
	public string			_image;
	public string			_image2;
	public int			_name;
	public Condition			_needCondition;
	public int			_needConditionDescription;
	public int			_needConditionTarget;
	public int			_needShowValue;
	public int			_needValue;
	public int			_type;
}
