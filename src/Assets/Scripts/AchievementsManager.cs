using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Static-only helper. Every report goes through Unity's Social API, so it only reaches the
/// platform that Social is currently bound to.
/// </summary>
public class AchievementsManager {
    /// <summary>
    /// Keys are the IDs callers pass in, and values replace them before reporting. An ID missing
    /// from this table is sent unchanged, so a new achievement needs an entry here to be reported
    /// under its mapped ID.
    /// </summary>
    private static Dictionary<string, string> achievementsMappingIOStoAndroid = new Dictionary<string, string>
    {
        {"achievement_tinyderby_10stars", "PLAY_GAMES_ACHIEVEMENT_ID_01"},
        {"achievement_tinyderby_50stars", "PLAY_GAMES_ACHIEVEMENT_ID_02"},
        {"achievement_tinyderby_200stars", "PLAY_GAMES_ACHIEVEMENT_ID_03"},
        {"achievement_tinyderby_500stars", "PLAY_GAMES_ACHIEVEMENT_ID_04"},
        {"achievement_tinyderby_episode1_perfect", "PLAY_GAMES_ACHIEVEMENT_ID_05"},
        {"achievement_tinyderby_episode2_perfect", "PLAY_GAMES_ACHIEVEMENT_ID_06"},
        {"achievement_tinyderby_episode3_perfect", "PLAY_GAMES_ACHIEVEMENT_ID_07"},
        {"achievement_tinyderby_episode4_perfect", "PLAY_GAMES_ACHIEVEMENT_ID_08"},
        {"achievement_tinyderby_turbo_1perfectrace", "PLAY_GAMES_ACHIEVEMENT_ID_09"},
        {"achievement_tinyderby_turbo_5perfectraces", "PLAY_GAMES_ACHIEVEMENT_ID_10"},
        {"achievement_tinyderby_ghostrace_50stars", "PLAY_GAMES_ACHIEVEMENT_ID_11"},
        {"achievement_tinyderby_championlast", "PLAY_GAMES_ACHIEVEMENT_ID_12"},
        {"achievement_tinyderby_flyinggoodguyfirst", "PLAY_GAMES_ACHIEVEMENT_ID_13"},
        {"achievement_tinyderby_podium_3goodguys", "PLAY_GAMES_ACHIEVEMENT_ID_14"},
        {"achievement_tinyderby_crashdummy_destroyed1star", "PLAY_GAMES_ACHIEVEMENT_ID_15"},
        {"achievement_tinyderby_swapgoodguy", "PLAY_GAMES_ACHIEVEMENT_ID_16"},
        {"achievement_tinyderby_eviltwin_50darkknockouts", "PLAY_GAMES_ACHIEVEMENT_ID_17"},
        {"achievement_tinyderby_woodvswood", "PLAY_GAMES_ACHIEVEMENT_ID_18"},
        {"achievement_tinyderby_crashdummy_10destructions", "PLAY_GAMES_ACHIEVEMENT_ID_19"}
    };

    static Action<IAchievement[]>   pt;

	/// <summary>
	/// The load is asynchronous, and the result arrives later in ProcessLoadedAchievements. The log
	/// text assumes authentication has already succeeded.
	/// </summary>
	static public void	LoadAchievements() {
		Debug.Log ("Authenticated, checking achievements");
		Social.LoadAchievements (ProcessLoadedAchievements);
	}


	/// <summary>
	/// This only logs the count. An empty array is logged as an error, but no other state changes.
	/// </summary>
	static public void	ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0) {
			Debug.Log ("Error: no achievements found");
		} else {
			Debug.Log ("Got " + achievements.Length + " achievements");
		}
	}

	/// <summary>
	/// The lookup falls back to the given ID, so unmapped IDs are reported exactly as passed.
	/// </summary>
	static public void ReportProgress (string achievementID, double progress) {
		string mappedAchievementID = achievementID;

		if (achievementsMappingIOStoAndroid.ContainsKey (achievementID))
			mappedAchievementID = achievementsMappingIOStoAndroid [achievementID];
		// Report progress on the passed-in parameters using the mapped parameters
		Social.ReportProgress (mappedAchievementID, progress, (bool result) => {
				LogAchievementResults(result, achievementID, mappedAchievementID);
	});
	}

	/// <summary>
	/// Logs both the caller's ID and the ID actually sent, so a wrong mapping entry shows up in the
	/// log.
	/// </summary>
	static void LogAchievementResults (bool result, string achievementID, string finalID)
	{
		if (result)
			Debug.Log ("Successfully reported " + achievementID + " mapped to: " + finalID + " progress.");
		else
			Debug.Log ("Failed to report " + achievementID + " mapped to: " + finalID);
	}
}
