/*
 * Holds one monster gacha entry: group id, monster id and seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMonsterGachaGroup
{
	public int			_groupId;
	public int			_monsterId;
	public int			_monsterSeed;
}
