using UnityEngine;

/// <summary>
/// Player options kept in PlayerPrefs, each under its OptionType name (or under a key the caller makes from it).
/// </summary>
public class Option
{
	// Values are stored as ints: English and Chinese are the device languages (1, 2); Korean (3) is the base language file.
	public enum Language
	{
		Unknown = 0,
		English,
		Chinese,
		Korean,
	}

	public enum OptionType
	{
		Language = 0,
		Read_Permission,
		ServicesPolicy,
		MarketReview,
		LowQuality,
		ScreenSleep,
		PushPubUpdate,
		PushSearchWorldComplete,
		PushFullReport,
		Original_Screen_Width,
		Original_Screen_Height,

		BattleBoost,
		BattleCharList,
		BattleMonList,
		BattleLastCharList,
		BattleLastMonList,
		BattleBossCharList,
		BattleBossMonList,
		BattleBossLastSlot,
		BattlePvpAttackCharList,
		BattlePvpAttackMonList,
		BattlePvpAttackLastSlot,
		BattleDimensionCharList,
		BattleDimensionMonList,
		BattleDemensionCubeCharList,
		BattleSkip_BossMonster,
		BattleSkip_Fortress,

		AuctionGrade,
		AuctionMainType,
		AuctionSubType,
		AuctionType,

		BeginnerMission,
		BeginnerMissionUserID,
		CatchMonsterFilter,
		GreetingFilter,
		CheckCampReport,
		ExpeditionAgainWarning,
		ExpeditionQuickWarning,
	}

	#region Language
	public static Language GetLanguage()
	{
		return (Language)PlayerPrefs.GetInt(OptionType.Language.ToString(), (int)Language.Unknown);
	}

	public static void SetLanguage(Language language)
	{
		PlayerPrefs.SetInt(OptionType.Language.ToString(), (int)language);
		PlayerPrefs.Save();
	}
	#endregion

	#region Option
	public static string GetOption(OptionType type, string defaultValue)
	{
		return GetOption(type.ToString(), defaultValue);
	}

	public static int GetOption(OptionType type, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(type.ToString(), defaultValue);
	}

	public static string GetOption(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetOption(OptionType type, string value)
	{
		SetOption(type.ToString(), value);
	}

	public static void SetOption(OptionType type, int value)
	{
		PlayerPrefs.SetInt(type.ToString(), value);
		PlayerPrefs.Save();
	}

	public static void SetOption(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	// One value per auction grade, kept under "<type>_<grade>".
	public static int GetOptionAuctionGrade(OptionType type, int grade, int defaultValue)
	{
		return PlayerPrefs.GetInt(string.Format("{0}_{1}", type.ToString(), grade), defaultValue);
	}

	public static void SetOptionAuctionGrade(OptionType type, int grade, int value)
	{
		PlayerPrefs.SetInt(string.Format("{0}_{1}", type.ToString(), grade), value);
		PlayerPrefs.Save();
	}

	// The beginner mission follows the tutorials, so its marks go with the tutorial data.
	public static void ClearTutorialData()
	{
		PlayerPrefs.DeleteKey(OptionType.BeginnerMission.ToString());
		PlayerPrefs.DeleteKey(OptionType.BeginnerMissionUserID.ToString());
		PlayerPrefs.Save();
	}
	#endregion
}
