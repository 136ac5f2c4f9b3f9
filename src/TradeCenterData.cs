using System;

/// <summary>
/// The trade center of a city. The item lists are comma separated strings of item types and
/// counts.
/// </summary>
[Serializable]
public class TradeCenterData
{
	public long _idx;
	public int _id;
	public short _level;
	public short _remainTradeCount;
	public DateTime _remainTradeUpdateTime;
	public double _remainTradeUpdateTimeDouble;
	public string _strItemTypeList = string.Empty;
	public string _strItemCountList = string.Empty;
}
