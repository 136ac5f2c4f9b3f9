using System;

/// <summary>
/// A character that must wait after an other-world battle until _limitTime.
/// </summary>
[Serializable]
public class WaitBattleTimeData
{
	public long _charIdx;
	public DateTime _limitTime;
	public double _limitTimeDouble;
}
