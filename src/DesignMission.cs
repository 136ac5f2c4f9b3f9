/*
 * Holds one mission row and turns it into display text. GetDesc fills the string table entry of
 * _desc with _missionValue as its only argument, and IsFixedValue splits the conditions into
 * fixed-value kinds and counted kinds. _linkType says whether the mission links to nothing, a
 * popup, a scene or a tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMission
{
	/// <summary>
	/// Values run 0 to 30 in the alphabetical order of the names; a member added in the middle
	/// would need an explicit number so the later values stay as they are.
	/// </summary>
	public enum Condition
	{
		Battle_Boss = 0,
		Battle_Monster = 1,
		Book_Character = 2,
		Book_Dungeon = 3,
		Book_Monster = 4,
		Character_Get = 5,
		Clear_DimensionCube_3 = 6,
		Clear_DimensionCube_4 = 7,
		Expedition_Win = 8,
		Find_Boss_Monster = 9,
		Find_Dungeon = 10,
		Find_Essence = 11,
		GeneralStore_Leave = 12,
		Get_Boss_Reward = 13,
		Get_Boss_Reward_Up_2 = 14,
		Get_Gold = 15,
		Greeting = 16,
		Guild_Join = 17,
		HonorInfo_Show = 18,
		Honor_LevelUp = 19,
		Intimacy = 20,
		Monster_Catch = 21,
		Monster_Catch_Grade = 22,
		Play_DimensionCube = 23,
		Play_DimensionTower = 24,
		Play_Ranking = 25,
		Ranking_RankUp = 26,
		Ranking_Reward_Day = 27,
		Ranking_Reward_Week = 28,
		Ranking_Win = 29,
		Search_Popup_Show = 30,
	}

	public enum LinkType
	{
		None,
		Popup,
		Scene,
		Tutorial,
	}

	public enum PopupLinkType
	{
		Auction_Buy,
		Auction_Sell,
		Auction_State,
		Character_Combine,
		DungeonManage,
		Expedition,
		FastSearch,
		Guild,
		Industry,
		Inventory_Character,
		Inventory_Item,
		Inventory_Monster,
		Pub,
		Pvp,
		Rumor,
		Scroll_Shop,
		Search,
	}

	public int			_desc;
	public int			_id;
	public LinkType			_linkType;
	public string			_linkValue;
	public Condition			_missionCondition;
	public int			_missionGroupID;
	public int			_missionValue;
	public int			_rewardID;
	public int			_rewardValue;
	public int			_step;

	public string GetDesc()
	{
		// The text gets one argument, so {0} is filled with _missionValue: a text "Catch {0}" with
		// 5 gives "Catch 5", while a {1} in the text would make string.Format throw a
		// FormatException.
		return string.Format(TableManager.String(_desc), _missionValue);
	}

	/// <summary>
	/// Missions whose value is a level or a one-time event, shown as done or not done rather than
	/// as a count.
	/// </summary>
	public bool IsFixedValue()
	{
		// Any other condition, including an int outside the enum, falls through to false.
		switch (_missionCondition)
		{
			case Condition.Honor_LevelUp:
			case Condition.Ranking_RankUp:
			case Condition.Monster_Catch_Grade:
			case Condition.Guild_Join:
			case Condition.HonorInfo_Show:
			case Condition.Search_Popup_Show:
				return true;
		}
		return false;
	}
}
