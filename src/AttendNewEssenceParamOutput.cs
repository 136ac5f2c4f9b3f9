using System.Collections.Generic;

/// <summary>
/// Request to join a sanctum event; _slot and _attendCount are passed to the server as given.
/// </summary>
public class AttendNewEssenceParamInput : WWWParamInput
{
	public int							_worldId;			// world id
	public int							_cityId;			// city id
	public long							_newEssenceIdx;		// new essence index
	public int							_newEssenceId;		// new essence id
	public int							_slot;				// slot
	public int							_attendCount;		// attend count
} // end public class AttendNewEssenceParamInput : WWWParamInput

/// <summary>
/// Response with changed items and the current sanctum essence data, which is also sent when the
/// essence changed.
/// </summary>
public class AttendNewEssenceParamOutput : WWWParamOutput
{
	public List<Item>					_itemList = new List<Item>();
	public NewEssenceData				_essenceData = new NewEssenceData();
} // end public class AttendNewEssenceParamOutput : WWWParamOutput
