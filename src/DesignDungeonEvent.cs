/*
 * Data-only dungeon event record: index, type, dungeon state byte, time and action value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDungeonEvent
{
	public int			_actionValue;
	public byte			_dungeonState;
	public int			_index;
	public int			_time;
	public byte			_type;
}
