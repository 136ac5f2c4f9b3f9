/*
 * Data-only record of a dungeon state: a min and max percent, sprite fields, and name,
 * description, talk and visit item count ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonState
{
	public string			_atlas;
	public int			_desctiption;
	public string			_folder;
	public string			_image;
	public int			_index;
	public int			_maxPercent;
	public int			_minPercent;
	public int			_name;
	public int			_talk;
	public int			_visitItemCount;
}
