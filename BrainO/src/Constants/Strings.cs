using Plugin.Settings;

namespace BrainO.Constants
{
    /// <summary>
    /// App-wide names and the current player's id, which is kept in the settings store so a
    /// relaunch finds the last player.
    /// </summary>
    public static class Strings
    {
        private const string UserIdKey = "settings_UserId_key";

        public const string AdMobKey = "ca-app-pub-0000000000000000/0000000000";

        /// <summary>
        /// The player whose database file is used; empty when nobody is signed in.
        /// </summary>
        public static string UserId
        {
            get { return CrossSettings.Current.GetValueOrDefault(UserIdKey, string.Empty); }
            set { CrossSettings.Current.AddOrUpdateValue(UserIdKey, value ?? string.Empty); }
        }

        /// <summary>
        /// Lower case on purpose: ToString() is the action the sound manager receives.
        /// </summary>
        public enum SongStatus
        {
            play,
            pause,
            stop
        }

        public enum PageToShow
        {
            MainPage,
            ScoresPage,
            StatsPage,
            ConfigurationsPage,
            ProfilePage,
            ColorsGamePage,
            ImagesGamePage,
            MathGamePage,
            MemoryGamePage
        }

        public enum ButtonTextAlign
        {
            Center,
            Left,
            Right
        }
    }
}
