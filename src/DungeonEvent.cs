using System;

/// <summary>
/// dungeon event base.
/// </summary>
[Serializable()]
public class DungeonEvent
{
    /// <summary>
    /// size is a count of the real types and is not itself an event.
    /// </summary>
    public enum eEventType
    {
        none = 0,
        attacked,    // monster suppution
        collapse,    // dungeon collapse
        strike,      // monster strike
        size,
    }

    // string
    public string _strStartTime;                // serverTime
    /// <summary>
    /// The string times come from the server; the DateTime fields are not serialized and are filled
    /// in separately.
    /// </summary>
    public string _strEndTime;                  // serverTime

    // value
    public Int64 _dungeonIdx;                   // dungeon idx
    public Int32 _dungeonId;                    // dungeon id

    // object
    [NonSerialized()]
    public DateTime _startTime;              // event start time 
    [NonSerialized()]
    public DateTime _endTime;                // event end time
    [NonSerialized()]
    public bool     _isCompleted;            // complete check

    /// <summary>
    /// is event time check.
    /// </summary>
	public bool isEventTime( bool checkCompleted = true )
    {
        if ( checkCompleted && _isCompleted )
            return false;

        if (_startTime <= DateTime.UtcNow.AddHours(9) &&
            _endTime >= DateTime.UtcNow.AddHours(9))
            return true;
        return false;
    }

    /// <summary>
    /// check TimeSpan
    /// </summary>
    public TimeSpan getSpanTime()
    {
        return _endTime - DateTime.UtcNow.AddHours(9);
    }
}


/// <summary>
/// type. monster suppution
/// </summary>
[Serializable()]
public class DungeonEventAttacked : DungeonEvent
{
    public Int32 _monster1Id;       // 1st monster id
    public Int32 _monster2Id;       // 2nd monster id
    public Int32 _monster3Id;       // 3rd monster id
    public Int32 _monster4Id;       // 4th monster id
    public Int32 _monster5Id;       // 5th monster id
}

/// <summary>
/// type. dungeon collapse
/// </summary>
[Serializable()]
public class DungeonEventCollapse : DungeonEvent
{
    public Int32 _repaireCost;  // repaire cost
}

/// <summary>
/// type. monster strike
/// </summary>
[Serializable()]
public class DungeonEventStrike : DungeonEvent
{
    public Int32 _monster1Id;       // 1st monster id
    public Int32 _monster2Id;       // 2nd monster id
    public Int32 _monster3Id;       // 3rd monster id
}
