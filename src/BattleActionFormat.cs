/*
 * Serializable record of one battle action: two byte type codes, five integer values, a decimal
 * time, an acting BattleObject and a list of further objects. The nested enums list codes for
 * action kinds and their subkinds, and each ends in a SIZE member whose value equals the number of
 * members before it, so ACTION_TYPE_1_SIZE is 4. Copy duplicates a record field by field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleActionFormat
{
	public enum ACTION_TYPE_1
	{
		ACTION_TYPE_1_NONE,
		ACTION_TYPE_1_MOVE,
		ACTION_TYPE_1_ATTACK,
		ACTION_TYPE_1_BUFF,
		ACTION_TYPE_1_SIZE
	}

	public enum ACTION_TYPE_1_ATTACK_TYPE_2
	{
		ACTION_TYPE_1_ATTACK_TYPE_2_NONE,
		ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL,
		ACTION_TYPE_1_ATTACK_TYPE_2_SKILL,
		ACTION_TYPE_1_ATTACK_TYPE_2_BUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_SIZE
	}

	public enum ACTION_TYPE_1_BUFF_TYPE_2
	{
		ACTION_TYPE_1_ATTACK_TYPE_2_NONE,
		ACTION_TYPE_1_ATTACK_TYPE_2_START_BUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_END_BUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_START_DEBUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_END_DEBUFF,
		ACTION_TYPE_1_ATTACK_TYPE_2_SIZE
	}

	public enum ACTION_TYPE_1_MOVE_TYPE_2
	{
		ACTION_TYPE_1_MOVE_TYPE_2_NONE,
		ACTION_TYPE_1_MOVE_TYPE_2_GO,
		ACTION_TYPE_1_MOVE_TYPE_2_STOP,
		ACTION_TYPE_1_MOVE_TYPE_2_JUMP,
		ACTION_TYPE_1_MOVE_TYPE_2_SIZE
	}

	public byte _type1;

	public byte _type2;

	public int _value1;

	public int _value2;

	public int _value3;

	public int _value4;

	public int _value5;

	public decimal _time;

	public BattleObject _actionObject;

	public List<BattleObject> _objectList = new List<BattleObject>();

	/// <summary>
	/// The copy is shallow: the new record shares owner's _objectList instance, so adding to either
	/// list shows in both. A null owner throws NullReferenceException.
	/// </summary>
	public static BattleActionFormat Copy(BattleActionFormat owner)
	{
		return new BattleActionFormat
		{
			_type1 = owner._type1,
			_type2 = owner._type2,
			_value1 = owner._value1,
			_value2 = owner._value2,
			_value3 = owner._value3,
			_value4 = owner._value4,
			_value5 = owner._value5,
			_time = owner._time,
			_actionObject = owner._actionObject,
			_objectList = owner._objectList
		};
	}
}
