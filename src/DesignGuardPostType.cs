/*
 * Data-only record mapping an id and a name int to a short type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignGuardPostType
{
	public int			_id;
	public int			_name;
	public short			_type;
}
