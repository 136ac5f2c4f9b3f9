/*
 * Data-only gacha group entry: a group id, a character id with its seed, and an int-to-int grade
 * map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterGachaGroup
{
	public int			_characterId;
	public int			_characterSeed;
	public Dictionary<int, int>			_grade = new Dictionary<int, int>();
	public int			_groupId;
}
