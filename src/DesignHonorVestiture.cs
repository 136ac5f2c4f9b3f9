/*
 * Data-only record of an honor vestiture: honor and type bytes, a DesignOtherWorld.WorldID, a
 * needed card given by eNeedCardType plus a value, needed item type and value lists, and a plus
 * value for each stat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignHonorVestiture
{
	public enum eNeedCardType
	{
		CharacterGrade,
		CharacterId,
		CharacterJobGrade,
		MonsterGrade,
		MonsterId,
	}

	public byte			_honor;
	public byte			_honorVestitureType;
	public int			_id;
	public eNeedCardType			_needCardType;
	public int			_needCardValue;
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
	public DesignOtherWorld.WorldID			_worldId;
}
