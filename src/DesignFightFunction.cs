/*
 * Data-only record of a fight function: range and range type, target count, byte lists for target
 * filters and priorities, skill effect ids, float values, and attack-distance and divide flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFightFunction
{
	public int			_index;
	public bool			_isAttackDistance;
	public bool			_isDivide;
	public int			_range;
	public byte			_rangeType;
	public List<int>			_skillEffectList = new List<int>();
	public byte			_targetCount;
	public List<byte>			_targetFightTypePriorityList = new List<byte>();
	public List<byte>			_targetFilterList = new List<byte>();
	public List<byte>			_targetPriorityList = new List<byte>();
	public byte			_type;
	public List<float>			_valueList = new List<float>();
}
