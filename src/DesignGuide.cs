/*
 * Data-only guide record: title and message ints, a popup name, a reward type and count, and a
 * GuideType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignGuide
{
	public enum GuideType
	{
		Popup,
	}

	public int			_id;
	public int			_msg;
	public string			_popup;
	public int			_rewardCount;
	public int			_rewardType;
	public int			_title;
	public GuideType			_type;
}
