/*
 * Holds one step of a tutorial: its int group and step, the character's image, skin, position,
 * scale and spine data, where the description shows, the skip, touch and background flags, and the
 * reward. The Group enum lists the tutorial groups by number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignTutorial
{
	public enum CharacterPosition
	{
		Nothing,
		BossRight,
		Left,
		MonsterLeft,
		MonsterRight,
		Right,
	}

	/// <summary>
	/// With no None member, Bottom is 0 here, while the DescLocation of DesignScenario gives 0 to
	/// None.
	/// </summary>
	public enum DescLocation
	{
		Bottom,
		Center,
		Top,
	}

	/// <summary>
	/// Values run 1 to 49 in name order after Intro, except that TouchOtherWorldWatchHouse01 is 501
	/// and no member is 45; Max is 49, so a range from 1 up to Max leaves 501 outside it.
	/// </summary>
	public enum Group
	{
		Intro = 1,
		BattleMonster = 2,
		BattleSkip = 3,
		Camp = 4,
		CharacterPromotion = 5,
		CharacterPromotion2 = 6,
		CharacterPromotionCheck = 7,
		CharacterUpgrade = 8,
		DimensionCube = 9,
		DimensionCube_First = 10,
		DimensionCube_Open = 11,
		DimensionTower = 12,
		DimensionTower_First = 13,
		DimensionTower_Open = 14,
		Dungeon = 15,
		DungeonManage = 16,
		EssenceDefense = 17,
		Expedition = 18,
		ExpeditionQuick = 19,
		ExpeditionReturn = 20,
		ExpeditionReward = 21,
		ExtendDungeon = 22,
		FastSearch = 23,
		FindDungeon = 24,
		FindDungeonFortress = 25,
		FindEssence = 26,
		FindMonster = 27,
		FirstEssence = 28,
		FirstEssenceOld = 29,
		FirstFortress = 30,
		FirstOtherWorldTown = 31,
		FirstSanctum = 32,
		FirstWatchHouse = 33,
		FirstWorldMap = 34,
		GoOtherWorld = 35,
		GoOtherWorld_Open = 36,
		HonorLevelUp = 37,
		Industry = 38,
		MonsterDefense = 39,
		PVP_Open = 40,
		SearchComplete = 41,
		SearchReport = 42,
		SuppressorTutorial = 43,
		TouchOtherWorldTown = 44,
		TouchOtherWorldWatchHouse01 = 501,
		TouchWatchHouse = 46,
		TownExtendAble = 47,
		Union = 48,
		Max = 49,
	}

	public string			_animation;
	public string			_characterImage;
	public CharacterPosition			_characterPosition;
	public float			_characterScale;
	public string			_characterSkin;
	public DescLocation			_descLocation;
	public int			_group;
	public bool			_isBackground;
	public bool			_isSkip;
	public bool			_isTouchScreen;
	public int			_languageID;
	public int			_name;
	public string			_prefab;
	public int			_rewardID;
	public int			_rewardValue;
	public string			_spineAnimation;
	public string			_spineData;
	public string			_spineFolder;
	public int			_step;
}
