using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignSkillFunction
{
	public int			_condition;
	public int			_type;
	public int			_value;

	/// <summary>
	/// The value as it is applied: a plain number for functions of format 0, a ratio for the
	/// others (the table keeps ratios with 10000 standing for 1.0, as GetAbilityLanguage shows
	/// them: 11500 is +15%).
	/// </summary>
	public double getValue()
	{
		DesignCharacterFunction function = TableManager.Instance.GetDesignCharacterFunction(_type);
		if (null == function || 0 == function._formatType)
		{
			return _value;
		}
		return _value / 10000.0;
	}
}
