/*
 * Holds one random box event: an int-to-int need list, cool time, sale date, reward count, and
 * RandomItem entries that each carry an item id, a count and a seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRandomboxEvent
{
	public class RandomItem
	{
		public int			_itemCount;
		public int			_itemId;
		public int			_seed;
	}

	public string			_atlas;
	public int			_coolTime;
	public string			_folder;
	public int			_id;
	public string			_image;
	public Dictionary<int, int>			_needItemList = new Dictionary<int, int>();
	public int			_openMoonstone;
	public List<RandomItem>			_randomItemList = new List<RandomItem>();
	public int			_rewardCount;
	public DateTime			_saleDate;
}
