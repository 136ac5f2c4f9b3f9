/*
 * Holds one other-world row: WorldID, city, load id, needed honor, names, and prefab, image and
 * animation strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignOtherWorld
{
	public enum Type
	{
	}

	/// <summary>
	/// Default and Victoria both equal 0; Max follows Mion as 6 and Size is 7.
	/// </summary>
	public enum WorldID
	{
		Default = 0,
		Victoria = 0,
		Akeatalos = 1,
		Grana = 2,
		Liveruna = 3,
		EledenMora = 4,
		Mion = 5,
		Max,
		Size,
	}

	public string			_atlas;
	public int			_cityID;
	public string			_folder;
	public WorldID			_id;
	public string			_image;
	public int			_loadId;
	public int			_name;
	public int			_nationName;
	public int			_needHonor;
	public string			_prefabFolder;
	public string			_prefabName;
	public string			_turnAnimation;
	public Type			_type;
}
