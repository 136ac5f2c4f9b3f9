using System;

/// <summary>
/// The essences the player owns. They are items whose design id is 200 + the essence number,
/// so the amounts are read from the item inventory.
/// </summary>
[Serializable]
public class Currency
{
	public enum eCurrency
	{
		None = 0,
		essence1 = 1,
		essence2 = 2,
		essence3 = 3,
		essence4 = 4,
		essence5 = 5,
	}

	public const int ItemIdBase = 200;

	public long GetCurrency(eCurrency type)
	{
		return GetCurrency((int)type);
	}

	public long GetCurrency(int type)
	{
		return Global.Instance.GetInventory().GetItemCount(ItemIdBase + type);
	}

	public static string GetCurrencySpriteName(eCurrency type)
	{
		switch (type)
		{
			case eCurrency.essence1: return "gem-red";
			case eCurrency.essence2: return "gem-green";
			case eCurrency.essence3: return "gem-crom";
			case eCurrency.essence4: return "gem-purple";
			case eCurrency.essence5: return "gem-blue";
		}
		return string.Empty;
	}
}
