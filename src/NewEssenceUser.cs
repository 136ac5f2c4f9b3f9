using System;

/// <summary>
/// One user's place in a sanctum (new essence): the character put in, its stat, the count of
/// turns left and the essence gained.
/// </summary>
[Serializable]
public class NewEssenceUser
{
	public int _userId;
	public byte _slot;
	public long _charIdx;
	public int _charStat;
	public int _remainCount;
	public long _getEssence;

	public NewEssenceUser()
	{
	}

	public NewEssenceUser(int userId, byte slot, long charIdx, int charStat, int remainCount, long getEssence)
	{
		_userId = userId;
		_slot = slot;
		_charIdx = charIdx;
		_charStat = charStat;
		_remainCount = remainCount;
		_getEssence = getEssence;
	}
}
