/*
 * Holds one step of a scenario: group and step, the character's image, position, scale and spine
 * data, the description location, skip, touch and background flags, the reward and the world it
 * belongs to. None of its enums give explicit numbers, so Nothing, None and MonsterBattle are 0
 * and each later member counts up by one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignScenario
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

	public enum DescLocation
	{
		None,
		Bottom,
		Center,
		Top,
	}

	public enum Type
	{
		MonsterBattle,
		MonsterDefense,
	}

	public string			_animation;
	public string			_characterImage;
	public CharacterPosition			_characterPosition;
	public float			_characterScale;
	public DescLocation			_descLocation;
	public int			_group;
	public int			_intimacyValue;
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
	public Type			_type;
	public int			_worldID;
	public int			_worldNumber;
}
