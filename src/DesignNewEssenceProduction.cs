/*
 * Holds one production row with no logic: level, made item, counts and times, share limits, needed
 * stat and item value, name and animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignNewEssenceProduction
{
	public string			_animation;
	public int			_id;
	public int			_level;
	public int			_makeCount;
	public int			_makeFirstTime;
	public int			_makeItemType;
	public int			_makeItemValue;
	public int			_makeTime;
	public int			_maxCurrentShare;
	public int			_maxShare;
	public int			_name;
	public int			_needItemValue;
	public int			_needStat;
}
