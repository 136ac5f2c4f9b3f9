using System;

/// <summary>
/// The equipment filter of the auction search: a price range, an enchant (upgrade) range and
/// whether enchanted (magic) items are shown. A range is sent only while it is enabled.
/// </summary>
[Serializable]
public class AuctionFilter
{
	// Which items pass by their magic enchant; the order matches the filter buttons.
	public enum EnchantFilter
	{
		All = 0,
		OnlyEnchant = 1,
		NotEnchant = 2,
	}

	public bool _enablePrice;
	public long _minPrice;
	public long _maxPrice;
	public bool _enableUpgrade;
	public byte _minUpgrade;
	public byte _maxUpgrade;
	public EnchantFilter _enchantFilter = EnchantFilter.All;

	public void Copy(AuctionFilter source)
	{
		_enablePrice = source._enablePrice;
		_minPrice = source._minPrice;
		_maxPrice = source._maxPrice;
		_enableUpgrade = source._enableUpgrade;
		_minUpgrade = source._minUpgrade;
		_maxUpgrade = source._maxUpgrade;
		_enchantFilter = source._enchantFilter;
	}
}
