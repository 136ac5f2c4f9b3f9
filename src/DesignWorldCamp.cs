/*
 * Holds one camp row: build price and world group, life time, needed explore stat, name,
 * description and image strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignWorldCamp
{
	public string			_atlas;
	public int			_buildPrice;
	public int			_buildWorldGroup;
	public int			_description;
	public string			_folder;
	public int			_id;
	public string			_image;
	public int			_lifeTime;
	public int			_name;
	public int			_needExploreStat;
}
