/*
 * Holds one login event row with no logic: start, end and overall end times, event day, success
 * count and reward, display strings and ints, and LoginEventData keyed by a byte.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignLoginEvent
{
	public enum EVENT_TYPE
	{
	}

	public DateTime			_allEndDate;
	public string			_atlas;
	public int			_buttonName;
	public int			_desc;
	public DateTime			_endTime;
	public int			_eventDay;
	public EVENT_TYPE			_eventType;
	public string			_folder;
	public int			_id;
	public string			_image;
	public int			_name;
	public Dictionary<byte, LoginEventData>			_rewardData = new Dictionary<byte, LoginEventData>();
	public DateTime			_startTime;
	public int			_successCount;
	public int			_successRewardType;
	public int			_successRewardValue;
}
