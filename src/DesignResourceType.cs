/*
 * Holds one resource type: index, name, description and its DesignResource list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignResourceType
{
	public int			_description;
	public int			_index;
	public int			_name;
	public List<DesignResource>			_resourceList = new List<DesignResource>();
}
