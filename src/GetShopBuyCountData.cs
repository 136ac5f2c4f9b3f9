using System;

/// <summary>
/// How many times a shop item has been bought.
/// </summary>
[Serializable]
public class GetShopBuyCountData
{
	public int _shopId;
	public int _count;
}
