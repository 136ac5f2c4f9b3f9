/*
 * Holds one monster event: id, event group, start and end dates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMonsterEvent
{
	public DateTime			_endDate;
	public int			_eventGroup;
	public int			_id;
	public DateTime			_startDate;
}
