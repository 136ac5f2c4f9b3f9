/*
 * Data-only record of a dimension event: an id, name, sprite fields, and a start and end date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDimensionEvent
{
	public string			_atlas;
	public DateTime			_endDate;
	public int			_eventID;
	public string			_folder;
	public string			_image;
	public int			_name;
	public DateTime			_startDate;
}
