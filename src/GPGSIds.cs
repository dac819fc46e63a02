/// <summary>
/// Holds string constants for eleven achievements and one leaderboard. Other code can refer to
/// these fields instead of repeating the raw identifier strings.
/// </summary>
public static class GPGSIds {
	public const string achievement_funny_bunny = "ACHIEVEMENT_FUNNY_BUNNY_ID";
	public const string achievement_500_carrots = "ACHIEVEMENT_500_CARROTS_ID";
	public const string achievement_kill_20_eaters = "ACHIEVEMENT_KILL_20_EATERS_ID";
	public const string achievement_kill_10_eaters = "ACHIEVEMENT_KILL_10_EATERS_ID";
	public const string achievement_never_ending_funny = "ACHIEVEMENT_NEVER_ENDING_FUNNY_ID";
	public const string achievement_200_meters = "ACHIEVEMENT_200_METERS_ID";
	public const string achievement_funny_all_night = "ACHIEVEMENT_FUNNY_ALL_NIGHT_ID";
	public const string achievement_100_carrots = "ACHIEVEMENT_100_CARROTS_ID";
	public const string achievement_1000_carrots = "ACHIEVEMENT_1000_CARROTS_ID";
	/// <summary>
	/// This is the only constant here that names a leaderboard; all the others name achievements.
	/// </summary>
	public const string leaderboard_highscore = "LEADERBOARD_HIGHSCORE_ID";
	public const string achievement_1000_meters = "ACHIEVEMENT_1000_METERS_ID";
	public const string achievement_500_meters = "ACHIEVEMENT_500_METERS_ID";
}
