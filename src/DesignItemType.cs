/*
 * Holds a main and a sub type, each with a language id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItemType
{
	public int			_mainLanguageId;
	public int			_mainType;
	public int			_subLanguageId;
	public int			_subType;
}
