/*
 * Shows timed operator notices once each. AddNotice checks the idx against the notices already
 * shown and checks the start and end times against server time. It then passes the message to
 * InstanceMsg at the top for NoticeDuration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Notices from the operators: each shows once, while the server time is within its start and end time.
/// </summary>
public class NoticeMsg : MonoBehaviour
{
	private const float NoticeDuration = 5f;

	private static NoticeMsg _instance = null;

	public static NoticeMsg Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("NoticeMsg");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<NoticeMsg>();
			}

			return _instance;
		}
	}

	private Dictionary<long, NoticeInfo> _noticeList = new Dictionary<long, NoticeInfo>();

	public bool AddNotice(NoticeInfo notice)
	{
		if (notice == null || _noticeList.ContainsKey(notice._idx))
		{
			return false;
		}

		DateTime now = Util.ServerNow();
		DateTime start;
		DateTime end;
		// An empty or unparsable time sets no bound. A notice that has not started yet is not
		// recorded, so a later call can still show it.
		if (DateTime.TryParse(notice._strStartTime, out start) && now < start)
		{
			return false;
		}
		if (DateTime.TryParse(notice._strEndTime, out end) && end < now)
		{
			return false;
		}

		_noticeList.Add(notice._idx, notice);
		InstanceMsg.Instance.AddMsg(notice._msg, InstanceMsg.Position.Top, NoticeDuration);
		return true;
	}
}
