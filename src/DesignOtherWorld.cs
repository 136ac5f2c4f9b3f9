using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignOtherWorld
{
	public enum Type
	{
	}

	public enum WorldID
	{
		Default,
		Akeatalos,
		EledenMora,
		Grana,
		Liveruna,
		Mion,
		Victoria,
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
