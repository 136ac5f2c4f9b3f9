/*
 * Holds one mission group: its missions by int id in _designMissionList and lists of missions
 * under int keys in _designStepMissionList, with last step, needed completions, reward, start and
 * end times, type and button images.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMissionGroup
{
	public enum MissionType
	{
		Normal,
		Beginner,
		Daily,
	}

	public string			_buttonAtlas;
	public string			_buttonFolder;
	public string			_buttonImage;
	public int			_desc;
	public Dictionary<int, DesignMission>			_designMissionList = new Dictionary<int, DesignMission>();
	public Dictionary<int, List<DesignMission>>			_designStepMissionList = new Dictionary<int, List<DesignMission>>();
	// A group without an end date stays open.
	public DateTime			_endTime = DateTime.MaxValue;
	public int			_id;
	public bool			_isDailyMission;
	public bool			_isDateShow;
	public int			_lastStep;
	public int			_name;
	public int			_needMissionComplete;
	public int			_rewardID;
	public int			_rewardValue;
	public DateTime			_startTime;
	public int			_title;
	public MissionType			_type;
}
