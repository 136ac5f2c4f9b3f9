/*
 * Holds a table name string and an int bound, _rangeMax.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemMagicRange
{
	public int			_rangeMax;
	public string			_table;
}
