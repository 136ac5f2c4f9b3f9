/*
 * Holds one fortress monster's id and hp as serializable data.
 */
using System;

[Serializable]
public class FortressMonsterData
{
	public int _monsterId;
	public long _monsterHp;
}
