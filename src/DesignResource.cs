/*
 * Holds one resource entry: item id, count, seed and stat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignResource
{
	public int			_itemCount;
	public int			_itemId;
	public int			_seed;
	public int			_stat;
}
