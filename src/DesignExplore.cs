/*
 * Data-only explore entry: id, type, event type, a count, a time limit, a camp seed and a seed
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignExplore
{
	public int			_count;
	public int			_eventType;
	public int			_exploreIntimacyID;
	public int			_id;
	public int			_seedCamp;
	public List<int>			_seedList = new List<int>();
	public int			_timeLimit;
	public int			_type;
}
