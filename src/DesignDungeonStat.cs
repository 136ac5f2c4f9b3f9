/*
 * Data-only record giving a value for one stat type (relic, resource, style or size) together with
 * a star count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonStat
{
	public enum StatType
	{
		Relic,
		Resource,
		Style,
		Size,
	}

	public int			_index;
	public int			_star;
	public StatType			_statType;
	public int			_value;
}
