/*
 * Holds one rumor row: byte condition and type, two target lists, min and max counts, value and
 * language id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRumor
{
	public enum eType
	{
	}

	public byte			_condition;
	public List<int>			_conditionTargetList = new List<int>();
	public int			_idx;
	public int			_languageId;
	public int			_maxCount;
	public int			_minCount;
	public List<int>			_targetList = new List<int>();
	public byte			_type;
	public int			_value;
}
