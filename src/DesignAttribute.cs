/*
 * Data-only attribute record; DesignDungeon.GetAttributeSpriteName uses its _image as the sprite
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAttribute
{
	public string			_atlas;
	public string			_folder;
	public string			_image;
	public int			_index;
	public int			_loseAttribute;
	public int			_name;
	public int			_winAttribute;
}
