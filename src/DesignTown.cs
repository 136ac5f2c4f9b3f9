/*
 * Holds one town row: type, grade, facility cap, needed honor, industry and upgrade points, an
 * int-to-int change item list and image strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignTown
{
	public string			_atlas;
	public int			_characterEquipment;
	public string			_folder;
	public int			_grade;
	public string			_image;
	public int			_index;
	public short			_maxFacility;
	public int			_name;
	public Dictionary<int, int>			_needChangeItemList = new Dictionary<int, int>();
	public int			_needHonor;
	public int			_needIndustry;
	public int			_needUpgradePoint;
	public byte			_type;
}
