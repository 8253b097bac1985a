/// <summary>
/// Holds constant string identifiers for five achievements and one leaderboard, all listed under an
/// Android heading.
/// </summary>
public static class Constants
{
	//Android
	public const string achievement_trot_on = "ACHIEVEMENT_TROT_ON_ID";

	public const string achievement_trot_harder = "ACHIEVEMENT_TROT_HARDER_ID";
	public const string achievement_turbo_trotter = "ACHIEVEMENT_TURBO_TROTTER_ID";
	public const string achievement_super_turbo_trotter_ultra = "ACHIEVEMENT_SUPER_TURBO_TROTTER_ULTRA_ID";
	/// <summary>
	/// This is the only leaderboard identifier; every other constant is an achievement.
	/// </summary>
	public const string leaderboard_trots = "LEADERBOARD_TROTS_ID";
	public const string achievement_you_trot_alot = "ACHIEVEMENT_YOU_TROT_ALOT_ID";
}
