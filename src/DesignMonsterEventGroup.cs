/*
 * Holds one entry of a monster event group: monster, grade, seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMonsterEventGroup
{
	public int			_group;
	public int			_id;
	public short			_monsterGrade;
	public int			_monsterId;
	public int			_seed;
}
