using System;
using System.Collections.Generic;

/// <summary>
/// A fortress that has appeared on an other-world tile, with its monsters' remaining hp.
/// </summary>
[Serializable]
public class FortressData
{
	public long _fortIdx;
	public int _fortId;
	public int _worldId;
	public int _cityId;
	public long _tileIdx;
	public int _tileId;
	public int _stageLevel;
	public bool _isBoss;
	public DateTime _timeLimit;
	public double _timeLimitDouble;
	public List<FortressMonsterData> _fortressMonsterList = new List<FortressMonsterData>();

	public TimeSpan _fortRemain
	{
		get { return _timeLimit - DateTime.UtcNow.AddHours(9); }
	}
}
