// Ids of the language strings (XML/language) that code names rather than numbers.
public static class StringIndex
{
	/// <summary>
	/// The ids form one block from 67001 to 67013 in steps of one. If two names share a value, they
	/// show the same string, so a new id should take the next free number after 67013.
	/// </summary>
	public const int CharacterBattleStatus = 67001;
	public const int CharacterExplorerStatus = 67002;
	public const int CharacterSupportStatus = 67003;
	public const int CharacterEnchantPlus = 67004;
	public const int CharacterEnchantBattleDesc = 67005;
	public const int CharacterEnchantBattleDescMagic = 67006;
	public const int CharacterEnchantExplorerDesc = 67007;
	public const int CharacterEnchantSupportDesc = 67008;
	public const int CardSelectedNo = 67009;
	public const int InventoryCharacterEnchant = 67010;
	public const int CharacterMaxError = 67011;
	public const int GoldLackError = 67012;
	public const int GemLackError = 67013;
}
