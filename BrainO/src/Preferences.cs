/*
 * Stores the app's user settings through the Plugin.Settings cross-platform store. Each property
 * reads from or writes to that store directly on every access, so no value is cached in the
 * object. A getter returns its default until a value has been written. Callers reach the
 * properties through the single instance returned by getInstance.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace BrainO
{
    public class Preferences
    {
        #region Settings

        /// <summary>
        /// Created lazily by getInstance. It holds no state of its own, because every property goes
        /// straight to AppSettings.
        /// </summary>
        private static Preferences _preferences;

        /// <summary>
        /// These are returned whenever their key has never been written.
        /// </summary>
        static readonly bool SettingsSilentMusicDefault = false;
        static readonly bool SettingsSoundButtonsDefault = true;
        static readonly int SettingsMusicVolumeDefault = 50;
        static readonly bool SettingsNotificationsDefault = true;
        static readonly bool ColorsGameTutorialShowedUpDefault = false;

        /// <summary>
        /// These strings identify the stored values. Renaming one leaves any value saved under the
        /// old key unreadable, and the getter then falls back to its default.
        /// </summary>
        private const string SettingsSilentMusicKey = "settings_SilentMusic_key";
        private const string SettingsSoundButtonsKey = "settings_SoundButtons_key";
        private const string SettingsMusicVolumeKey = "settings_MusicVolume_key";
        private const string SettingsNotificationsKey = "settings_Notifications_key";
        private const string ColorsGameTutorialShowedUpKey = "tutorialShowedKey";
        #endregion
        /// <summary>
        /// Resolved on each access rather than stored in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        private Preferences()
        {
        }

        /// <summary>
        /// The first call creates the instance, and every later call returns that same object.
        /// </summary>
        public static Preferences getInstance()
        {
            return _preferences ?? (_preferences = new Preferences());
        }

        #region Implementation

        public bool SilentMusic
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsSilentMusicKey, SettingsSilentMusicDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsSilentMusicKey, value);
            }
        }

        public bool SoundsEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsSoundButtonsKey, SettingsSoundButtonsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsSoundButtonsKey, value);
            }
        }

        /// <summary>
        /// The value is stored as given, with no clamping. If it was never set, the getter returns
        /// 50.
        /// </summary>
        public int Volume
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsMusicVolumeKey, SettingsMusicVolumeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsMusicVolumeKey, value);
            }
        }

        public bool NotificationsEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsNotificationsKey, SettingsNotificationsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsNotificationsKey, value);
            }
        }

        /// <summary>
        /// Unlike the other settings, this key has no "settings_" prefix. It starts false, so the
        /// tutorial counts as not yet shown until something sets it to true.
        /// </summary>
        public bool ColorsGameTutorialShowedUp
        {
            get
            {
                return AppSettings.GetValueOrDefault(ColorsGameTutorialShowedUpKey, ColorsGameTutorialShowedUpDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ColorsGameTutorialShowedUpKey, value);
            }
        }
        #endregion
    }
}
