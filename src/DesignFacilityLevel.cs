/*
 * Data-only record of one facility level: a facility id, a level, a needed item map and a supply
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFacilityLevel
{
	public int			_facilityID;
	public int			_level;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	public List<int>			_supply = new List<int>();
}
