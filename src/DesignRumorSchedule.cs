/*
 * Holds a byte date and the int list of rumors for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRumorSchedule
{
	public byte			_date;
	public List<int>			_rumorList = new List<int>();
}
