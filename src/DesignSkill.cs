/*
 * Holds one skill row and reads the related tables for it. getFightFunction looks up each id of
 * _fightFunctionList through TableManager, IsValidBattleType checks _battleTypeList, and
 * FunctionDescription builds the shown text, falling back to getFunctionDescription. The lists
 * come in pairs by their names, such as conditions with condition values and needed item types
 * with needed item values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignSkill
{
	public enum HitShaking
	{
		None,
		Level_1,
		Level_2,
		Level_3,
	}

	/// <summary>
	/// The numbers are not one dense run: 0 to 9 and 12 to 39 are taken except for 15 to 18, and
	/// the deploy entries jump to 311 through 361, so code can't treat these as indexes from 0 to
	/// 39.
	/// </summary>
	public enum eSkill
	{
		attribute_black = 0,
		attribute_blue = 1,
		attribute_green = 2,
		attribute_red = 3,
		attribute_white = 4,
		battle_stat_attack_distance_ratio = 5,
		battle_stat_attack_speed_ratio = 6,
		battle_stat_critical_chance_ratio = 7,
		battle_stat_critical_damage_ratio = 8,
		battle_stat_move_speed_ratio = 9,
		deploy_dungeon_count_condition_attribute = 361,
		deploy_dungeon_item_condition_itemdetailtype = 351,
		deploy_essence_production_accum_condition = 12,
		deploy_essence_production_count_condition = 13,
		deploy_essence_production_time_condition = 14,
		deploy_facility = 311,
		deploy_facility_condition = 331,
		deploy_facility_profit = 321,
		deploy_facility_profit_condition = 341,
		deploy_newessence_stat_condition = 19,
		dimensionCube_attack = 20,
		dimensionCube_defense = 21,
		dimension_attack = 22,
		dimension_defense = 23,
		stat_all = 24,
		stat_attack = 25,
		stat_attack_m = 26,
		stat_battle = 27,
		stat_defense = 28,
		stat_deploy = 29,
		stat_excavate = 30,
		stat_explore = 31,
		stat_hp = 32,
		stat_lucky = 33,
		stat_mobility = 34,
		stat_produce = 35,
		stat_search = 36,
		stat_transport = 37,
		worldboss_attack = 38,
		worldboss_defense = 39,
	}

	public string			_actionAnimation;
	public List<short>			_activeConditionList = new List<short>();
	public List<float>			_activeConditionValueList = new List<float>();
	public short			_activeCount;
	public string			_atlas;
	public bool			_attackCountUp;
	public bool			_attackSpeedOn;
	public string			_backAtlas;
	public string			_backFolder;
	public string			_backImage;
	public List<byte>			_battleTypeList = new List<byte>();
	public string			_changeFeature;
	public string			_changeFeatureAnimation;
	public List<short>			_conditionList = new List<short>();
	public List<float>			_conditionValueList = new List<float>();
	public float			_delay;
	public int			_fightFunctionDescription;
	public List<float>			_fightFunctionDescriptionValueList = new List<float>();
	public List<int>			_fightFunctionList = new List<int>();
	public string			_folder;
	public List<DesignSkillFunction>			_functionList = new List<DesignSkillFunction>();
	public int			_hitCount;
	public HitShaking			_hitShaking;
	public string			_image;
	public int			_index;
	public byte			_level;
	public int			_name;
	public List<int>			_needItemTypeList = new List<int>();
	public List<int>			_needItemValueList = new List<int>();
	public bool			_resetAttackSpeed;
	public List<int>			_resetTargetList = new List<int>();

	/// <summary>
	/// The fight functions of fightFunctionId in order; an id missing from the table gives null.
	/// </summary>
	public List<DesignFightFunction> getFightFunction()
	{
		List<DesignFightFunction> list = new List<DesignFightFunction>();
		foreach (int id in _fightFunctionList)
		{
			// A null is added, not skipped, so index i of the result still matches index i of
			// _fightFunctionList; an empty id list gives an empty list.
			list.Add(TableManager.Instance.GetDesignFightFunction(id));
		}
		return list;
	}

	/// <summary>
	/// A battle type of 0 in the list lets the skill work in every battle.
	/// </summary>
	public bool IsValidBattleType(byte battleType)
	{
		// A 0 anywhere in the list accepts every type: {2, 5} accepts 5 and rejects 3, {0, 2}
		// accepts both, and an empty list accepts nothing.
		return _battleTypeList.Contains(0) || _battleTypeList.Contains(battleType);
	}

	/// <summary>
	/// The character function lines of the skill.
	/// </summary>
	public string getFunctionDescription()
	{
		return TableManager.Instance.GetEquipAbilityLanguage(this);
	}

	/// <summary>
	/// The fight description filled with its values, or the character function lines when the
	/// skill has no fight description.
	/// </summary>
	public string FunctionDescription()
	{
		// A 0 id means the row has no fight description text of its own.
		if (0 == _fightFunctionDescription)
		{
			return getFunctionDescription();
		}
		// The floats are copied into an object array so that string.Format takes each as its own
		// argument; passing the list would give one argument. Values {1.5, 30} fill {0} with 1.5
		// and {1} with 30.
		object[] values = new object[_fightFunctionDescriptionValueList.Count];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = _fightFunctionDescriptionValueList[i];
		}
		// A placeholder past the number of values makes string.Format throw a FormatException;
		// values past the placeholders are ignored.
		return string.Format(TableManager.String(_fightFunctionDescription), values);
	}
}
