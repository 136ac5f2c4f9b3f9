using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignEssenceProduction
{
	public List<int>			_buffSkillList = new List<int>();
	public List<int>			_defenseMonsterList = new List<int>();
	public int			_essenceProductionType;
	public int			_fuelPenalty;
	public List<int>			_hiddenExtendPrice = new List<int>();
	public int			_id;
	public int			_itemType;
	public int			_itemValue;
	public int			_level;
	public int			_lifeTime;
	public int			_maxCurrentShare;
	public int			_maxHonor;
	public int			_maxShare;
	public int			_name;
	public int			_needHonor;
	public int			_needItemType;
	public int			_needItemValue;
	public int			_needSearch;
	public int			_seed;
	public int			_shareDescription;
	public int			_shileTimeMinutes;
	public int			_type;

	/// <summary>
	/// Shows the child of the supplier icon named after this production type (the gate of that
	/// type) and hides the others; returns the shown gate.
	/// </summary>
	public GameObject UpdateIcon(Transform supplier)
	{
		string typeName = _essenceProductionType.ToString();
		Transform shown = null;
		for (int i = 0; i < supplier.childCount; i++)
		{
			Transform child = supplier.GetChild(i);
			bool isType = child.name == typeName;
			child.gameObject.SetActive(isType);
			if (isType)
			{
				shown = child;
			}
		}
		if (null == shown)
		{
			shown = supplier.FindChild(typeName);
			shown.gameObject.SetActive(true);
		}
		return shown.gameObject;
	}
}
