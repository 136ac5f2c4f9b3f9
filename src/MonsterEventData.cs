using System;

/// <summary>
/// A monster event spawned in a world (keyed by world id in GameData._monsterEventList).
/// </summary>
[Serializable]
public class MonsterEventData
{
	public long _idx;
	public int _eventId;
	public int _worldId;
	public int _monsterId;
}
