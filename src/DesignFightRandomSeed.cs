/*
 * Data-only record with an index and ten numbered ints, _character1 to _character10, kept as
 * separate fields rather than a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignFightRandomSeed
{
	public int			_character1;
	public int			_character10;
	public int			_character2;
	public int			_character3;
	public int			_character4;
	public int			_character5;
	public int			_character6;
	public int			_character7;
	public int			_character8;
	public int			_character9;
	public int			_index;
}
