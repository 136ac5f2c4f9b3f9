/*
 * Holds one shop product: category, price, per-store product ids, time window, limits, function,
 * package contents and display data. None of its enums give explicit numbers, so each starts at 0:
 * Category.None, FunctionType.None, LimitedTimeType.Day and LimitedType.None, with Week as 3.
 * _packageItem holds PackageData pairs of an id and a value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignShop
{
	public enum Category
	{
		None,
		Cash,
		Etc,
		Event,
		Package,
	}

	public enum FunctionType
	{
		None,
		AddCamp,
		Montyly,
	}

	public enum LimitedTimeType
	{
		Day,
		Hour,
		Month,
		Week,
	}

	public enum LimitedType
	{
		None,
		Count,
		Time,
	}

	public class PackageData
	{
		public int			_id;
		public int			_value;
	}

	public int			_androidProductId;
	public string			_atlas;
	public Category			_category;
	public int			_description;
	public DateTime			_endTime;
	public string			_folder;
	public FunctionType			_functionType;
	public int			_functionValue;
	public int			_id;
	public string			_image;
	public bool			_informationType;
	public int			_iosProductId;
	public int			_itemBonusValue;
	public int			_itemType;
	public int			_itemValue;
	public string			_label;
	public int			_limitedCount;
	public LimitedTimeType			_limitedTime;
	public LimitedType			_limitedType;
	public int			_longDescription;
	public int			_name;
	public int			_needHonor;
	public int			_oneStoreProductId;
	public int			_order;
	public List<PackageData>			_packageItem = new List<PackageData>();
	public int			_price;
	public int			_refundNotice;
	public int			_sellType;
	public DateTime			_startTime;
}
