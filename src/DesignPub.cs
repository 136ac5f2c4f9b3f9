/*
 * Holds one pub row: level, slot, reset time and gacha group id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignPub
{
	public int			_gachaGroupId;
	public int			_index;
	public int			_level;
	public int			_resetTime;
	public int			_slot;
}
