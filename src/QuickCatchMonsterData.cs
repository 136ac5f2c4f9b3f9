using System;

/// <summary>
/// A monster to catch at once from a report: its world and, when it came from a monster event,
/// the event.
/// </summary>
[Serializable]
public class QuickCatchMonsterData
{
	public long _worldIdx;
	public int _worldId;
	public int _monsterId;
	public long _monsterEventIdx;
	public int _monsterEventId;
}
