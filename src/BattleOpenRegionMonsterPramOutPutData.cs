using System;

/// <summary>
/// A monster gained in a battle (caught, found in a region or fortress); _firstmetTimeDouble is the
/// server's milliseconds since 1970, turned into _firstmetTime by the request's Ack.
/// </summary>
[Serializable]
public class BattleOpenRegionMonsterPramOutPutData
{
	public long _idx;
	public int _monsterId;
	public double _firstmetTimeDouble;
	[NonSerialized]
	public DateTime _firstmetTime;
}
