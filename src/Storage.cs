using System;

/// <summary>
/// An entry of the player's mail storage: an item (or reward) waiting to be received.
/// </summary>
[Serializable]
public class Storage
{
	public enum eType
	{
		Normal = 0,
		Auction = 1,
		Master = 2,
	}

	public long _idx;
	public byte _type;
	public int _itemId;
}
