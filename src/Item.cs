/*
 * Serializable inventory item whose display data comes from the design table row found by
 * _designId through TableManager. The name is that row's string entry, and an enchant step is
 * possible when the table holds an enchant row one level above the current one. Copy builds a new
 * Item from the listed fields.
 */
using System;

[Serializable]
public class Item : BaseObject
{
	// Gem kinds; the sale item type of a gem is 200 + its kind.
	public enum Type
	{
		None = 0,
		Red = 1,
		Green = 2,
		Corom = 3,
		Purple = 4,
		Blue = 5,
	}

	// Sale item types (DesignCharacterRecruit._saleItemType) that are gems.
	public enum eCATEGORY
	{
		ITEM_RED = 201,
		ITEM_GREEN = 202,
		ITEM_WHITE = 203,
	}

	public long _count;
	public int _magicId;
	public bool _isAttribution;
	public bool _isCondition;
	public bool _isRumor;

	public DesignItem getDesignData()
	{
		return TableManager.Instance.GetDesignItem(_designId);
	}

	public override string getName()
	{
		DesignItem design = getDesignData();
		if (design == null)
		{
			// A missing design row yields an empty name instead of a failed lookup.
			return string.Empty;
		}
		return TableManager.String(design._name);
	}

	public override bool isNextEnchant()
	{
		if (_designId < 1) { return false; }
		// Asks for the row at the next level, so an item at enchant level 3 with design 500 checks
		// (500, 4).
		return TableManager.Instance.GetItemEnchant(_designId, (byte)(_enchantLevel + 1)) != null;
	}

	public Item Copy()
	{
		return new Item()
		{
			_idx = _idx,
			_designId = _designId,
			_enchantLevel = _enchantLevel,
			_isNew = _isNew,
			_count = _count,
			_magicId = _magicId,
			_isAttribution = _isAttribution,
			_isCondition = _isCondition,
			_isRumor = _isRumor,
		};
	}
}
