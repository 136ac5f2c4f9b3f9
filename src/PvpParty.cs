using System;

/// <summary>
/// The party saved for PVP: five characters and a monster.
/// </summary>
[Serializable]
public class PvpParty
{
	public long _characterIdx1;
	public long _characterIdx2;
	public long _characterIdx3;
	public long _characterIdx4;
	public long _characterIdx5;
	public long _monsterIdx1;
}
