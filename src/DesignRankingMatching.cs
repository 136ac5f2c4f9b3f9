/*
 * Holds a rank's matching values: plus, minus and two temp variants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRankingMatching
{
	public int			_minusValue;
	public int			_plusValue;
	public int			_rankId;
	public int			_tempMinusValue;
	public int			_tempPlusValue;
}
