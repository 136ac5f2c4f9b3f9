/*
 * Holds one item grade row with no logic: index, int name, label, material values, and the folder,
 * atlas and image strings of two pictures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemGrade
{
	public string			_atlas;
	public string			_folder;
	public string			_gradeImage;
	public string			_gradeImageAtlas;
	public string			_gradeImageFolder;
	public string			_image;
	public int			_index;
	public long			_materialExchange;
	public int			_materialPoint;
	public int			_name;
	public string			_nameLabel;
}
