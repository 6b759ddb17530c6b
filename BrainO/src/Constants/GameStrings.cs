namespace BrainO.Constants
{
    /// <summary>
    /// Ids of the game service's leaderboards, one per game, and the ad test devices.
    /// </summary>
    public static class GameStrings
    {
        public const string MathLeaderboardId = "leaderboard_math";
        public const string ColorsLeaderboardId = "leaderboard_colors";
        public const string MemoryLeaderboardId = "leaderboard_memory";
        public const string LetterLeaderboardId = "leaderboard_letter";

        public static readonly string[] AndroidDeviceId = new string[0];
    }
}
