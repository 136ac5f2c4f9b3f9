/*
 * Holds one world type: type, name, explore penalty and image strings, which
 * DesignWorld.GetWorldAtlas reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignWorldType
{
	public string			_atlas;
	public int			_explorePenalty;
	public string			_folder;
	public string			_image;
	public int			_name;
	public int			_type;
}
