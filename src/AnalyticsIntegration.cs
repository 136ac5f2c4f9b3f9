// Stand-in for the analytics SDK (Adjust): it keeps the events it is given, in order, and sends none.
using System.Collections.Generic;

/// <summary>
/// Game analytics: screens, first-time steps, retention events and cohorts. Steps and retention events go under the
/// tokens of the Adjust tables.
/// </summary>
public class AnalyticsIntegration
{
	private static AnalyticsIntegration _instance = null;

	public static AnalyticsIntegration Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AnalyticsIntegration();
			}

			return _instance;
		}
	}

	private bool _isInit;
	private List<string> _eventList = new List<string>();
	private Dictionary<int, string> _cohortList = new Dictionary<int, string>();

	public void Initialize()
	{
		_isInit = true;
	}

	private void AddEvent(string eventName)
	{
		if (!_isInit)
		{
			return;
		}

		_eventList.Add(eventName);
	}

	public void LogScreen(string screenName)
	{
		AddEvent("screen:" + screenName);
	}

	public void LogFirstTimeExperience(string step)
	{
		AddEvent("first:" + GetToken(TableManager.Instance._designAdjustFirstTimeExperience, step));
	}

	public void LogRetention(string eventName, string value = "")
	{
		AddEvent("retention:" + GetToken(TableManager.Instance._designAdjustRetention, eventName) + ":" + value);
	}

	// The cohort keeps the last value given for it.
	public void LogCustomCohort(int cohort, string value)
	{
		_cohortList[cohort] = value;
		AddEvent("cohort:" + cohort + ":" + value);
	}

	private static string GetToken(Dictionary<string, string> table, string name)
	{
		string token = null;
		if (table != null && table.TryGetValue(name, out token))
		{
			return token;
		}

		return name;
	}
}
