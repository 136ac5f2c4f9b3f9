/*
 * Holds one relic type: index, name, description and its DesignRelic list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRelicType
{
	public int			_description;
	public int			_index;
	public int			_name;
	public List<DesignRelic>			_relicList = new List<DesignRelic>();
}
