/*
 * Data-only record of an adventurer, with sprite fields and an int-to-int facility map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAdventurer
{
	public string			_atlas;
	public Dictionary<int, int>			_demandFacilityList = new Dictionary<int, int>();
	public string			_folder;
	public string			_image;
	public int			_index;
	public int			_name;
}
