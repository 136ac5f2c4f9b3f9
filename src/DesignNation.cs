/*
 * Holds one nation row: index, int name and image strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignNation
{
	public string			_atlas;
	public string			_folder;
	public string			_image;
	public int			_index;
	public int			_name;
}
