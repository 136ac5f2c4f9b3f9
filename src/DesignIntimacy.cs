/*
 * Holds one table row of two ints, _id and _name, with no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignIntimacy
{
	public int			_id;
	public int			_name;
}
