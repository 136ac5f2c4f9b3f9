/*
 * Data-only record of a combine entry: index, grade, needed slot count and gacha group id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterCombine
{
	public int			_gachaGroupID;
	public int			_grade;
	public int			_index;
	public int			_needSlot;
}
