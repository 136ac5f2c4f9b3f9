using System;

/// <summary>
/// The player's state of one area of the world map: exploration, the dungeon, essence and
/// monster found there, the camp and the suppressor. The limits are server times (JST), made
/// from the reply's *Double fields when the inventory takes a GetWorldPramOutPutData.
/// </summary>
[Serializable]
public class World
{
	public long _idx;
	public int _worldId;
	public byte _state;
	public int _intimacy;

	// exploration
	public long _charIdx;
	public int _charId;
	public long _totalTurn;
	public long _shortenTurn;

	// found dungeon
	public long _dungeonIdx;
	public int _findDungeonId;
	public DateTime _findDungeonLimit;

	// found essence
	public long _findEssenceIdx;
	public int _findEssenceLastOwner;
	public DateTime _findEssenceUpdate;

	// found monster
	public int _findMonsterId;
	public long _findBossMonsterIdx;
	public DateTime _findMonsterLimit;

	public long _campId;
	public long _suppressorIdx;
	public int _stabilityLevel;
	public int _stabilityPoint;

	public TimeSpan _findDungeonRemain
	{
		get { return _findDungeonLimit - DateTime.UtcNow.AddHours(9); }
	}

	public TimeSpan _findMonsterRemain
	{
		get { return _findMonsterLimit - DateTime.UtcNow.AddHours(9); }
	}

	public DesignWorld GetDesignWorld()
	{
		return TableManager.Instance.GetWorld(_worldId);
	}
}
