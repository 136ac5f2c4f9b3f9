using System;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads. Show plays the ad of the kind and answers 1 when it was watched to the end, 2 when it was skipped
/// and 0 when none could be shown.
/// </summary>
public class AdsIntegration
{
	public enum eType
	{
		monster_catch = 0,
		world_intimacy,
		dungeon_nagotiate,
		pub_refresh_1hour,
		expedition,
	}

	private static AdsIntegration _instance = null;

	public static AdsIntegration Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdsIntegration();
			}

			return _instance;
		}
	}

	public void Show(eType type, Action<int> callback)
	{
		string placementId = type.ToString();
		if (!Advertisement.IsReady(placementId))
		{
			if (callback != null)
			{
				callback(0);
			}
			return;
		}

		ShowOptions options = new ShowOptions();
		options.resultCallback = (ShowResult result) =>
		{
			if (callback == null)
			{
				return;
			}

			if (result == ShowResult.Finished)
			{
				callback(1);
			}
			else if (result == ShowResult.Skipped)
			{
				callback(2);
			}
			else
			{
				callback(0);
			}
		};

		Advertisement.Show(placementId, options);
	}
}
