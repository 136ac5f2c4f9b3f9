/*
 * Holds one season row: index, name, and folder, atlas and image strings for an icon, its shadow
 * and two gauges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignScheduleSeason
{
	public string			_atlas;
	public string			_folder;
	public string			_icon;
	public string			_iconAtlas;
	public string			_iconFolder;
	public string			_iconShadow;
	public int			_index;
	public string			_monthGauge;
	public int			_name;
	public string			_turnGauge;
}
