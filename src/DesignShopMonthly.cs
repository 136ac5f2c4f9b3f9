/*
 * Holds one monthly reward row: shop id, mail id, byte reward day and reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignShopMonthly
{
	public int			_id;
	public int			_mailID;
	public byte			_rewardDay;
	public Dictionary<int, int>			_rewardList = new Dictionary<int, int>();
	public int			_shopID;
}
