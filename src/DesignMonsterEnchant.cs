/*
 * Holds one monster enchant row: byte grade, stat bonuses, and two int lists, _needItemTypeList
 * and _needItemValueList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMonsterEnchant
{
	public byte			_grade;
	public int			_monsterId;
	public List<int>			_needItemTypeList = new List<int>();
	public List<int>			_needItemValueList = new List<int>();
	public int			_plusAttack;
	public int			_plusAttack_m;
	public int			_plusDefense;
	public int			_plusHp;
}
