// Stand-in for the Unity engine: Application, Screen and the platform enums of a desktop player.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}

	public static class Application
	{
		// The URLs given to OpenURL, in order.
		public static readonly List<string> openedURLs = new List<string>();

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static int targetFrameRate { get; set; } = -1;

		public static string version { get; set; } = "1.0.0";

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	// Only the version that PopupOption shows is read; it is the player's version.
	public static class PlayerSettings
	{
		public static string GetBundleVersion()
		{
			return Application.version;
		}
	}
}
