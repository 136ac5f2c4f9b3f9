/*
 * Holds a mission ID and whether it names a mission group.
 */
using UnityEngine;

public class MissionQuickNoticeData
{
	public bool		_isGroup;
	public int		_missionID;
}
