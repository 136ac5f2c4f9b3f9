using System;

/// <summary>
/// A tile of a city in the other world, with the fortress, watch house (guard post) or
/// sanctum (new essence) on it.
/// </summary>
[Serializable]
public class OtherWorldTile
{
	public long _idx;
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public byte _state;
	public long _fortIdx;
	public int _fortId;
	public DateTime _fortLimit;
	public long _guardpostIdx;
	public long _newEssenceIdx;
	public int _newEssenceId;

	public TimeSpan _fortRemain
	{
		get { return _fortLimit - DateTime.UtcNow.AddHours(9); }
	}

	public DesignCity GetDesignCity()
	{
		return TableManager.Instance.getCity(_cityId);
	}

	public DesignOtherWorldTile GetDesignOtherWorldTile()
	{
		return TableManager.Instance.getOtherWorldTile(_tileId);
	}
}
