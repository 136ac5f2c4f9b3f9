/*
 * Data-only record holding a count and a multiplier, with no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignBossMonsterFightMoney
{
	public int			_count;
	public int			_multiply;
}
