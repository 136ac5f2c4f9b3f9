// Stand-in for the Unity engine: the Unity Ads package; no ad is played, each shown ad is reported finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
