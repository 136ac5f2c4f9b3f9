/*
 * Data-only record of a facility state: a min and max percentage as doubles, name and description
 * ints, and two sets of sprite fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFacilityState
{
	public string			_atlas;
	public string			_folder;
	public string			_image;
	public int			_index;
	public double			_maxPercentage;
	public double			_minPercentage;
	public int			_name;
	public string			_stateAtlas;
	public int			_stateDescription;
	public string			_stateFolder;
	public string			_stateImage;
}
