using System;

/// <summary>
/// The failed enchants of one item as the server counts them (GameData._enchantItemFailList keeps it by _itemIdx).
/// </summary>
[Serializable]
public class EnchantItemFailListPramOutPutData
{
	public long _itemIdx;
	public int _failCount;
}
