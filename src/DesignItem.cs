using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignItem
{
	// The values of "banAuction"; eBanAuction names the same values.
	public enum AuctionType
	{
		allOk = 0,
		prohibition = 1,
		onlySellProhibit = 2,
		alloyEnchant = 3,
	}

	public enum BigType
	{
		PROFILE = 5,
	}

	public enum DetailType
	{
		Profile_Icon = 1,
	}

	public enum eBanAuction
	{
		CanAuction = 0,
		NotSale = 1,
		NotBatch = 2,
		NotAuction = 3,
	}

	public enum eNotSale
	{
		CanSale,
	}

	// 0 in "useFunctionType" is an item without a use function.
	public enum functionType
	{
		character = 1,
		gachaCharacter,
		gachaItem,
		gachaMonster,
		monster,
		changeName,		// a rename ticket: received or used with the new name (PopupNameInput)
	}

	public string			_atlas;
	public int			_auctionValue;
	public int			_auctionValueMax;
	public int			_auctionValueMin;
	public int			_banAuction;
	public int			_description;
	public int			_detailType;
	public string			_folder;
	public List<DesignSkillFunction>			_functionList = new List<DesignSkillFunction>();
	public int			_grade;
	public string			_image;
	public int			_index;
	public bool			_isAlbum;
	public int			_name;
	public Dictionary<int, int>			_needOptionPlusItemList = new Dictionary<int, int>();
	public int			_salePrice;
	public int			_stackCount;
	public int			_type;
	public int			_useFunctionCondition;
	public functionType			_useFunctionType;
	public int			_useFunctionValue;

	/// <summary>
	/// An item with a use function acts when it is got (it goes to the storage).
	/// </summary>
	public bool isActive()
	{
		return 0 != (int)_useFunctionType;
	}
}
