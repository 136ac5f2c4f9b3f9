/*
 * Data-only record of a character gacha offer: sprite fields, name and description ints, price and
 * sale type, gacha count and group ids, a free-sale cool time, and start and end DateTime values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterGacha
{
	public string			_atlas;
	public int			_description;
	public DateTime			_endTime;
	public string			_folder;
	public int			_freeSaleCoolTime;
	public int			_gachaCount;
	public int			_gachaGroupId;
	public string			_image;
	public int			_index;
	public int			_lastGachaGroupId;
	public int			_longDescription;
	public int			_name;
	public int			_order;
	public int			_price;
	public int			_saleType;
	public DateTime			_startTime;
}
