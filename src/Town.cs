using System;

/// <summary>
/// A facility built in the player's town.
/// </summary>
[Serializable]
public class Town
{
	public long _idx;
	public int _facilityId;
	public short _slot;
	public byte _level;
	public int _period;			// turns since the last reward

	public DesignFacility GetDesignFacility()
	{
		return TableManager.Instance.GetFacility(_facilityId);
	}

	public Town Copy()
	{
		return (Town)MemberwiseClone();
	}

	// Copies the facility into a request's data.
	public void Copy(ref GetTownPramOutPutData data)
	{
		if (data == null)
		{
			data = new GetTownPramOutPutData();
		}
		data._idx = _idx;
		data._facilityId = _facilityId;
		data._slot = _slot;
		data._level = _level;
		data._period = _period;
	}
}
