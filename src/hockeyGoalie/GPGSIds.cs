/*
 * Holds compile-time string constants for fourteen country leaderboards, one world leaderboard and
 * five achievements, so callers can use named fields instead of repeating literal identifier
 * strings.
 */
namespace hockeyGoalie {
/// <summary>
/// Because these are const fields, each value is copied into the calling code at compile time, so
/// any assembly that uses one must be recompiled after a value here changes.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_finland = "LEADERBOARD_FINLAND_ID";
    public const string leaderboard_czech_republic = "LEADERBOARD_CZECH_REPUBLIC_ID";
    public const string achievement_are_you_there = "ACHIEVEMENT_ARE_YOU_THERE_ID";
    public const string leaderboard_ukraine = "LEADERBOARD_UKRAINE_ID";
    public const string leaderboard_poland = "LEADERBOARD_POLAND_ID";
    public const string leaderboard_slovakia = "LEADERBOARD_SLOVAKIA_ID";
    public const string leaderboard_kazakhstan = "LEADERBOARD_KAZAKHSTAN_ID";
    public const string leaderboard_russia = "LEADERBOARD_RUSSIA_ID";
    public const string leaderboard_sweden = "LEADERBOARD_SWEDEN_ID";
    public const string achievement_like_a_pro = "ACHIEVEMENT_LIKE_A_PRO_ID";
    public const string achievement_real_fan = "ACHIEVEMENT_REAL_FAN_ID";
    public const string leaderboard_switzerland = "LEADERBOARD_SWITZERLAND_ID";
    public const string leaderboard_canada = "LEADERBOARD_CANADA_ID";
    public const string leaderboard_usa = "LEADERBOARD_USA_ID";
    public const string achievement_nomad = "ACHIEVEMENT_NOMAD_ID";
    public const string achievement_terminator = "ACHIEVEMENT_TERMINATOR_ID";
    public const string leaderboard_germany = "LEADERBOARD_GERMANY_ID";
    /// <summary>
    /// The world leaderboard is the only leaderboard entry not tied to a country.
    /// </summary>
    public const string leaderboard_world = "LEADERBOARD_WORLD_ID";
    public const string leaderboard_latvia = "LEADERBOARD_LATVIA_ID";
    public const string leaderboard_belarus = "LEADERBOARD_BELARUS_ID";
}
}
