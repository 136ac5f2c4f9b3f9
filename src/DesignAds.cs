/*
 * Data-only record of an ad entry, with its name, order and daily count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAds
{
	public int			_countPerDay;
	public string			_name;
	public int			_order;
}
