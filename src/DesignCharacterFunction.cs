/*
 * Data-only record of an index, a description int and a format type byte.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterFunction
{
	public int			_description;
	public byte			_formatType;
	public int			_index;
}
