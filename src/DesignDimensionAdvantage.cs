/*
 * Data-only pair of a skill id and a count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDimensionAdvantage
{
	public int			_count;
	public int			_skillID;
}
