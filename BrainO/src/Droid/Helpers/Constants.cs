/*
 * Holds named constants shared by the Android project: three integer ids, two path strings,
 * several key names and an action string.
 */
namespace BrainO.Droid.Helpers
{
    public class Constants
    {
        public const int WatchOnlyId = 2;
        public const int PhoneOnlyId = 3;
        public const int BothId = 4;
        public const string BothPath = "/both";
        public const string WatchOnlyPath = "/watch-only";
        public const string KeyNotificationId = "notification-id";
        public const string KeyTitle = "title";
        public const string KeyContent = "content";
        public const string KeyIsLogged = "isloggedin";
        public const string KeyScores = "scores";
        public const string KeyAchievements = "achievement";
        public const string KeyHistory = "history";
        public const string ActionDismiss = "com.xamarinos.braino.DISMISS";
    }
}
