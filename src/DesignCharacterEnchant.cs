/*
 * Data-only record of a character enchant grade: a character id and grade, a needed character
 * grade, item type and value lists created empty, and a plus value for each stat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterEnchant
{
	public int			_characterId;
	public byte			_grade;
	public int			_needCharacterGrade;
	public List<int>			_needItemTypeList = new List<int>();
	public List<int>			_needItemValueList = new List<int>();
	public int			_plusAttack;
	public int			_plusAttack_m;
	public int			_plusDefense;
	public int			_plusExcavate;
	public int			_plusHp;
	public int			_plusLucky;
	public int			_plusMobility;
	public int			_plusProduce;
	public int			_plusSearch;
	public int			_plusTransport;
}
