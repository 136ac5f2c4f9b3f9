// Stand-in for the SmartBeat SDK: SmartBeat, the crash reporter; it keeps its key, user and switches.
namespace SmartBeat
{
	public static class SmartBeat
	{
		public static string AppKey { get; private set; }
		public static string UserId { get; private set; }
		public static bool ScreenshotEnabled { get; private set; }
		public static bool LogEnabled { get; private set; }
		public static string DebugLogTag { get; private set; }
		public static string LogRedirectTag { get; private set; }
		public static bool IsPaused { get; private set; }

		/// <summary>
		/// This only keeps the key; unlike the real SDK, nothing here starts capturing or sending
		/// crashes.
		/// </summary>
		public static void init(string appKey)
		{
			AppKey = appKey;
		}

		public static void setUserId(string userId)
		{
			UserId = userId;
		}

		public static void enableScreenshot()
		{
			ScreenshotEnabled = true;
		}

		public static void enableLog()
		{
			LogEnabled = true;
		}

		public static void enableDebugLog(string logTag)
		{
			DebugLogTag = logTag;
		}

		public static void enableLogRedirect(string logTag)
		{
			LogRedirectTag = logTag;
		}

		public static void onPause(bool pause)
		{
			IsPaused = pause;
		}
	}
}
