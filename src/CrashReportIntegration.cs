using UnityEngine;

/// <summary>
/// Crash reporting: the Unity and SmartBeat reporters, started once for the run.
/// </summary>
public class CrashReportIntegration : MonoBehaviour
{
	private static CrashReportIntegration _instance = null;

	public static CrashReportIntegration Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("CrashReportIntegration");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<CrashReportIntegration>();
			}

			return _instance;
		}
	}

	private bool _isInit;

	// SmartBeat's Initialize may run only once, so a second title screen starts nothing again.
	public void Initialize()
	{
		if (_isInit)
		{
			return;
		}

		_isInit = true;
		gameObject.AddComponent<UnityCrashReportIntegration>().Initialize();
		gameObject.AddComponent<SmartBeatCrashReportIntegration>().Initialize();
	}
}
