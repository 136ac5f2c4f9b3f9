/*
 * Holds a short group number and the int name for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignWorldGroup
{
	public short			_group;
	public int			_name;
}
