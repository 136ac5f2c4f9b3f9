/*
 * Data-only record of a type, a min and max point gap, and a point value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignHonorPoint
{
	public int			_getPoint;
	public int			_index;
	public int			_pointGapMax;
	public int			_pointGapMin;
	public int			_type;
}
