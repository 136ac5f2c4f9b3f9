/*
 * Data-only record of a color option, tagged by Type as COA, Look or Pattern.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAgitColors
{
	public enum Type
	{
		COA,
		Look,
		Pattern,
	}

	public string			_atlas;
	public byte			_defaultColors;
	public string			_folder;
	public int			_id;
	public string			_image;
	public Type			_type;
}
