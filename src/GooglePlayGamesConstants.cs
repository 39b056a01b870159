/*
 * Collects the game's leaderboard and achievement identifiers as string constants, so code can
 * name each by field instead of repeating literals. The leaderboard_ and achievement_ prefixes
 * tell the two kinds apart, and the fields are interleaved rather than grouped. Because they are
 * const, each value is copied into calling assemblies at compile time, so changing one needs those
 * assemblies rebuilt.
 */
using UnityEngine;

/// <summary>
/// Class that provides constants to access resources in the res folder
/// from managed code.
/// </summary>
public static class GooglePlayGamesConstants {

    /// <summary>
    /// Leaderboard identifier; the other leaderboards are gang, town and mexicobattle, spread among
    /// the achievements below.
    /// </summary>
    public const string leaderboard_battles = "<leaderboard_battles_id>";
    /// <summary>
    /// Achievement identifiers start here and continue around the leaderboard fields.
    /// </summary>
    public const string achievement_respect = "<achievement_respect_id>";
    public const string achievement_my_gang = "<achievement_my_gang_id>";
    public const string achievement_the_governor = "<achievement_the_governor_id>";
    public const string achievement_rip = "<achievement_rip_id>";
    public const string achievement_my_cowboys = "<achievement_my_cowboys_id>";
    public const string achievement_my_saloon = "<achievement_my_saloon_id>";
    public const string achievement_gold_thief = "<achievement_gold_thief_id>";
    public const string achievement_the_shooting_range = "<achievement_the_shooting_range_id>";
    public const string achievement_mexicobattle_level = "<achievement_mexicobattle_level_id>";
    public const string achievement_real_estate_mogul = "<achievement_real_estate_mogul_id>";
    public const string achievement_robbery_money = "<achievement_robbery_money_id>";
    /// <summary>
    /// Second leaderboard constant, placed among the achievements.
    /// </summary>
    public const string leaderboard_gang = "<leaderboard_gang_id>";
    public const string achievement_biggerbetterstronger = "<achievement_biggerbetterstronger_id>";
    public const string achievement_cattle_thief = "<achievement_cattle_thief_id>";
    public const string achievement_law_maker = "<achievement_law_maker_id>";
    public const string achievement_robbery_timber = "<achievement_robbery_timber_id>";
    public const string achievement_organ_donor = "<achievement_organ_donor_id>";
    public const string achievement_last_man_standing = "<achievement_last_man_standing_id>";
    public const string achievement_loyalty = "<achievement_loyalty_id>";
    public const string achievement_fur_thief = "<achievement_fur_thief_id>";
    public const string achievement_mexicobattle_rank = "<achievement_mexicobattle_rank_id>";
    public const string achievement_at_eye_level = "<achievement_at_eye_level_id>";
    public const string leaderboard_town = "<leaderboard_town_id>";
    public const string achievement_lunchtime = "<achievement_lunchtime_id>";
    public const string achievement_cowboys_home = "<achievement_cowboys_home_id>";
    /// <summary>
    /// Last leaderboard constant; the class ends with it.
    /// </summary>
    public const string leaderboard_mexicobattle = "<leaderboard_mexicobattle_id>";
}
