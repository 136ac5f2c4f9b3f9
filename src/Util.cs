using UnityEngine;
using System;
using System.Collections.Generic;
using GameDefine;

public static class Util
{
	public enum eAttackType
	{
		None = 0,
		Melee,
		Magic,
	}

	private static System.Random _random = new System.Random();

	public static DateTime ServerNow()
	{
		return DateTime.UtcNow.AddHours(TbdasDefine.ServerTime.UtcOffsetHours);
	}

	#region Random
	// 0 <= result < max
	public static int Next(int max)
	{
		if (max <= 0)
		{
			return 0;
		}

		return _random.Next(max);
	}
	#endregion

	#region Enum
	public static T FindEnumValue<T>(string name) where T : struct
	{
		T value;
		if (!string.IsNullOrEmpty(name) && Enum.TryParse<T>(name, out value))
		{
			return value;
		}

		return default(T);
	}

	public static byte setBit(byte value, int bit)
	{
		return (byte)(value | (1 << bit));
	}

	public static int setBit(int value, int bit)
	{
		return value | (1 << bit);
	}
	#endregion

	#region NGUI
	public static EventDelegate.Parameter MakeParameter(UnityEngine.Object obj, Type type)
	{
		EventDelegate.Parameter param = new EventDelegate.Parameter();
		param.obj = obj;
		param.expectedType = type;
		return param;
	}

	// 0..255 values, as the design gives colours.
	public static Color GetColor(float r, float g, float b, float a = 255f)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static void setChildColor(Transform parent, Color color)
	{
		if (parent == null)
		{
			return;
		}

		UIWidget[] widgets = parent.GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget widget in widgets)
		{
			widget.color = color;
		}
	}

	public static void ActiveChild(Transform parent, bool active)
	{
		if (parent == null)
		{
			return;
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			parent.GetChild(i).gameObject.SetActive(active);
		}
	}

	public static void ActiveChild(GameObject parent, bool active)
	{
		if (parent == null)
		{
			return;
		}

		ActiveChild(parent.transform, active);
	}

	public static void RemoveChild(Transform parent, bool isImmediate = false)
	{
		if (parent == null)
		{
			return;
		}

		List<GameObject> children = new List<GameObject>();
		for (int i = 0; i < parent.childCount; i++)
		{
			children.Add(parent.GetChild(i).gameObject);
		}

		foreach (GameObject child in children)
		{
			if (isImmediate)
			{
				UnityEngine.Object.DestroyImmediate(child);
			}
			else
			{
				// Detached at once, so the parent counts no children from here on.
				child.transform.parent = null;
				UnityEngine.Object.Destroy(child);
			}
		}
	}

	public static void RemoveChild(GameObject parent, bool isImmediate = false)
	{
		if (parent == null)
		{
			return;
		}

		RemoveChild(parent.transform, isImmediate);
	}

	public static void SafeDestroy(ref GameObject obj)
	{
		if (obj != null)
		{
			UnityEngine.Object.Destroy(obj);
		}

		obj = null;
	}

	// Moves the scroll view so that target sits at its centre.
	public static void MoveScrollView(UIScrollView scrollView, Transform target, bool isSpring = false, bool isRestrict = true)
	{
		if (scrollView == null || target == null)
		{
			return;
		}

		Vector3 offset = -scrollView.transform.InverseTransformPoint(target.position);
		if (scrollView.movement == UIScrollView.Movement.Horizontal)
		{
			offset.y = 0f;
		}
		else if (scrollView.movement == UIScrollView.Movement.Vertical)
		{
			offset.x = 0f;
		}
		offset.z = 0f;

		if (isSpring)
		{
			SpringPanel.Begin(scrollView.panel.gameObject, scrollView.transform.localPosition + offset, 8f);
		}
		else
		{
			scrollView.MoveRelative(offset);
			if (isRestrict)
			{
				scrollView.RestrictWithinBounds(true);
			}
		}
	}

	// Moves the dragged map (ScrollItem) so that target sits at the centre of the screen.
	public static void MoveScrollItem(ScrollItem scrollItem, Transform target, bool isHorizontalOnly, bool isVerticalOnly)
	{
		if (scrollItem == null || target == null)
		{
			return;
		}

		Transform root = scrollItem.transform;
		Vector3 offset = root.parent != null ? root.parent.InverseTransformPoint(target.position) - root.localPosition : target.localPosition;
		if (isHorizontalOnly)
		{
			offset.y = 0f;
		}
		if (isVerticalOnly)
		{
			offset.x = 0f;
		}

		root.localPosition = new Vector3(root.localPosition.x - offset.x, root.localPosition.y - offset.y, root.localPosition.z);
	}

	// Fills the scroll view's wrap content with as many items as the view shows (plus two to wrap), all made from prefab;
	// callback fills each item for its index.
	public static void SetupWrapContentItem(UIScrollView scrollView, GameObject prefab, int count, UIWrapContent.OnInitializeItem callback)
	{
		if (scrollView == null)
		{
			return;
		}

		UIWrapContent wrap = scrollView.GetComponentInChildren<UIWrapContent>(true);
		if (wrap == null)
		{
			GameObject wrapObj = NGUITools.AddChild(scrollView.gameObject);
			wrapObj.name = "WrapContent";
			wrap = wrapObj.AddComponent<UIWrapContent>();
		}

		RemoveChild(wrap.transform, true);

		float viewSize = (scrollView.movement == UIScrollView.Movement.Horizontal) ? scrollView.panel.GetViewSize().x : scrollView.panel.GetViewSize().y;
		int itemCount = count;
		if (wrap.itemSize > 0)
		{
			itemCount = Mathf.Min(count, Mathf.FloorToInt(viewSize / wrap.itemSize) + 2);
		}

		for (int i = 0; i < itemCount; i++)
		{
			GameObject item = NGUITools.AddChild(wrap.gameObject, prefab);
			item.name = i.ToString();
		}

		UpdateWrapContentItem(scrollView, count, callback);
		scrollView.ResetPosition();
	}

	public static void UpdateWrapContentItem(UIScrollView scrollView, int count, UIWrapContent.OnInitializeItem callback)
	{
		if (scrollView == null)
		{
			return;
		}

		UIWrapContent wrap = scrollView.GetComponentInChildren<UIWrapContent>(true);
		if (wrap == null)
		{
			return;
		}

		// Vertical lists run downwards, so their real indices are 0, -1, -2 ...
		if (scrollView.movement == UIScrollView.Movement.Vertical)
		{
			wrap.minIndex = -(count - 1);
			wrap.maxIndex = 0;
		}
		else
		{
			wrap.minIndex = 0;
			wrap.maxIndex = count - 1;
		}

		wrap.onInitializeItem = callback;
		wrap.SortBasedOnScrollMovement();
		wrap.WrapContent();
	}
	#endregion

	#region Time
	// The week of the year (weeks starting on Monday) of the server's now.
	public static int getweekofyear()
	{
		return getweekofyear(ServerNow());
	}

	public static int getweekofyear(DateTime time)
	{
		return System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
	}

	// The week of the server's now, where a week changes on changeDay (0 Sunday .. 6 Saturday) at changeTime o'clock.
	public static int getweekofyear(int changeTime, int changeDay)
	{
		return getweekofyear(ServerNow(), changeTime, changeDay);
	}

	// Weeks counted from 1 January 0001, so two results subtract across years.
	public static int getweekofyear(DateTime time, int changeTime, int changeDay)
	{
		DateTime shifted = time.AddHours(-changeTime).AddDays(-changeDay);
		return (int)(shifted.Date.Ticks / TimeSpan.TicksPerDay / 7);
	}

	public static int getprevweekofyear()
	{
		return getweekofyear(ServerNow().AddDays(-7));
	}

	// The day that time belongs to, where a day changes at changeTime o'clock.
	public static DateTime gettimeoftruncate(DateTime time, int changeTime)
	{
		return time.AddHours(-changeTime).Date;
	}

	// Seconds since 1970-01-01, as the server reads times.
	public static double gettimeof64bit(DateTime time)
	{
		return (time - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static string getStrCampRemainTime(TimeSpan remainTime)
	{
		if (remainTime.Ticks < 0)
		{
			remainTime = TimeSpan.Zero;
		}

		if (remainTime.Days > 0)
		{
			return string.Format("{0}d {1:D2}:{2:D2}:{3:D2}", remainTime.Days, remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
		}

		return string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
	}

	public static int getMaxCampCount()
	{
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		return (honor != null) ? honor._maxCamp : 0;
	}
	#endregion

	#region Action point
	private static int GameConfigInt(string key)
	{
		int value = 0;
		int.TryParse(TableManager.GameConfig(key), out value);
		return value;
	}

	// Points recovered since updateTime, one each interval seconds up to max; recoverTime is when the last one came.
	// Returns the time left to the next point (zero when full or when nothing recovers).
	private static TimeSpan CalcRecovery(DateTime updateTime, int curPoint, int maxPoint, int interval, out int recovered, out DateTime recoverTime)
	{
		recovered = 0;
		recoverTime = updateTime;

		if (interval <= 0 || curPoint >= maxPoint)
		{
			return TimeSpan.Zero;
		}

		TimeSpan elapsed = ServerNow() - updateTime;
		if (elapsed.Ticks < 0)
		{
			elapsed = TimeSpan.Zero;
		}

		int count = (int)(elapsed.TotalSeconds / interval);
		recovered = Math.Min(count, maxPoint - curPoint);
		recoverTime = updateTime.AddSeconds((double)count * interval);

		if (curPoint + recovered >= maxPoint)
		{
			return TimeSpan.Zero;
		}

		return recoverTime.AddSeconds(interval) - ServerNow();
	}

	// resultAP: the points recovered since updateTime.
	public static TimeSpan getPvpActionPointTime(DateTime updateTime, short actionPoint, ref short resultAP, ref DateTime resultTime)
	{
		int recovered;
		TimeSpan remain = CalcRecovery(updateTime, actionPoint, GameConfigInt(RecoveryConfig.PvpMax), GameConfigInt(RecoveryConfig.PvpTime), out recovered, out resultTime);
		resultAP = (short)recovered;
		return remain;
	}

	public static TimeSpan getDimensionAPTime(DateTime updateTime, short actionPoint, ref short resultAP, ref DateTime resultTime)
	{
		int recovered;
		TimeSpan remain = CalcRecovery(updateTime, actionPoint, GameConfigInt(RecoveryConfig.DimensionMax), GameConfigInt(RecoveryConfig.DimensionTime), out recovered, out resultTime);
		resultAP = (short)recovered;
		return remain;
	}

	public static TimeSpan getExploreAPTime(DateTime updateTime, int actionPoint, ref int resultAP, ref DateTime resultTime)
	{
		int recovered;
		TimeSpan remain = CalcRecovery(updateTime, actionPoint, GameConfigInt(RecoveryConfig.ExploreMax), GameConfigInt(RecoveryConfig.ExploreTime), out recovered, out resultTime);
		resultAP = recovered;
		return remain;
	}

	// resultAP: the new total when any point recovered, else 0 (GameData writes it back).
	public static TimeSpan getAuctionActionPointTime(DateTime updateTime, short actionPoint, ref short resultAP, ref DateTime resultTime)
	{
		int recovered;
		TimeSpan remain = CalcRecovery(updateTime, actionPoint, GameConfigInt(RecoveryConfig.AuctionMax), GameConfigInt(RecoveryConfig.AuctionTime), out recovered, out resultTime);
		resultAP = (short)((recovered > 0) ? actionPoint + recovered : 0);
		return remain;
	}

	// remainCount: the new trade count when any trade recovered, else 0 (the caller writes it back).
	public static TimeSpan getRemainTradeTime(DateTime updateTime, short tradeCount, ref short remainCount, ref DateTime remainTime)
	{
		int recovered;
		TimeSpan remain = CalcRecovery(updateTime, tradeCount, GameConfigInt(RecoveryConfig.TradeMax), GameConfigInt(RecoveryConfig.TradeTime), out recovered, out remainTime);
		remainCount = (short)((recovered > 0) ? tradeCount + recovered : 0);
		return remain;
	}
	#endregion
}
