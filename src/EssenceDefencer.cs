using System;

/// <summary>
/// One defender slot of an essence: a character (with its grade, level and honour ranks) or a
/// monster, given by its design id.
/// </summary>
[Serializable]
public class EssenceDefencer
{
	public long _defSlot;
	public bool _isMon;
	public bool _isBlind;
	public int _charId;
	public int _charGrade;
	public int _charLv;
	public byte _charEnchantLv;
	public byte _honorVestiture0;
	public byte _honorVestiture1;
	public byte _honorVestiture2;
	public byte _honorVestiture3;
	public byte _honorVestiture4;
	public byte _honorVestiture5;
}
