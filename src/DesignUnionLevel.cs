/*
 * Holds one union level function: its FunctionType, condition, format type and description, and
 * _InvestList, which maps an int key to a DesignInvest of level, function value and an int-to-int
 * need list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignUnionLevel
{
	/// <summary>
	/// Values 0 to 24 follow the alphabetical order of the names, so a member inserted by name
	/// without an explicit number would shift every later value.
	/// </summary>
	public enum FunctionType
	{
		Archer_Attack = 0,
		Archer_Critical_Damage = 1,
		Archer_Critical_Percent = 2,
		Expedition_Cost = 3,
		Free_Gacha_Time = 4,
		Guardman_Defence = 5,
		Guardman_Hp = 6,
		Guardman_Move = 7,
		Healer_Attack = 8,
		Healer_Critical_Percent = 9,
		Healer_Hp = 10,
		Industry_Point = 11,
		Mage_Attack = 12,
		Mage_Critical_Damage = 13,
		Mage_Hp = 14,
		Monster_Attack = 15,
		Monster_Grade_Catch = 16,
		SearchReport_Ticket_Time = 17,
		Search_Finish_Cost = 18,
		Search_Time = 19,
		Search_Turn_30 = 20,
		Search_Turn_60 = 21,
		Sowrdman_Attack = 22,
		Sowrdman_Defence = 23,
		Sowrdman_Hp = 24,
	}

	public class DesignInvest
	{
		public int			_functionValue;
		public int			_level;
		public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	}

	public int			_description;
	public int			_formatType;
	public int			_functionCondition;
	public FunctionType			_functionType;
	public int			_id;
	public Dictionary<int, DesignInvest>			_InvestList = new Dictionary<int, DesignInvest>();
}
