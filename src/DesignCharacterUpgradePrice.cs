/*
 * Data-only record of an upgrade price for a job grade and a level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterUpgradePrice
{
	public int			_index;
	public int			_jobGrade;
	public int			_level;
	public int			_upgradePrice;
}
