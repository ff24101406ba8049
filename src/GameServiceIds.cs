/*
 * Holds constant string identifiers for the package name and for leaderboards and achievements on
 * Google and Apple game services.
 */
namespace net.priririx.chumpyjump
{
    public static class GameServiceIds
    {
        public const string GoogleLeaderboardBestScores = "GOOGLE_LEADERBOARD_BEST_SCORES_ID";

        /// <summary>
        /// Same text as the namespace, but a separate literal, so renaming one leaves the other
        /// unchanged.
        /// </summary>
        public const string GooglePackageName = "net.priririx.chumpyjump";

        public const string AppleLeaderboardBestScores = "chumpyjump_best_scores";

        /// <summary>
        /// Each achievement is its own const, so the order of these fields carries no meaning.
        /// </summary>
        public const string achievement_100000 = "GOOGLE_ACHIEVEMENT_100000_ID";

        public const string achievement_millionaire = "GOOGLE_ACHIEVEMENT_MILLIONAIRE_ID";

        public const string achievement_1000 = "GOOGLE_ACHIEVEMENT_1000_ID";

        public const string achievement_hit_the_road = "GOOGLE_ACHIEVEMENT_HIT_THE_ROAD_ID";

        public const string achievement_10000 = "GOOGLE_ACHIEVEMENT_10000_ID";
    }
}
