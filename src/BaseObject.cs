using System;

/// <summary>
/// Common part of every card object the player holds: characters, monsters and items.
/// </summary>
[Serializable]
public abstract class BaseObject
{
	// Job type of a character (DesignCharacterJob._type): battle, exploration or production.
	public enum eBaseType
	{
		None = 0,
		charPhy = 1,
		charDex = 2,
		charLucky = 3,
	}

	// Attack type of a character or monster (_attackType of the design rows).
	public enum eAttackType
	{
		None = 0,
		Melee = 1,
		Long = 2,
	}

	public long _idx;
	public int _designId;
	public byte _enchantLevel;
	public bool _isNew;

	public abstract string getName();

	public abstract bool isNextEnchant();
}
