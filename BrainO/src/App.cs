/*
 * Application root that wires up platform services when it is constructed and exposes them, along
 * with app-wide state, as static properties. It also drives the menu music across the app
 * lifecycle. The constructor stores itself in MainApp, fetches the Facebook, ad, locale and
 * notification services, then sets MasterPage as the root page. User settings are static
 * properties that read and write through the shared Preferences instance on every access. OnStart,
 * OnSleep and OnResume route through PlaySongAsync and also pause or resume MathGamePage, while
 * LocalNotificationServiceRegistered reschedules the daily reminder from the Notifications
 * setting.
 */
using System;

using Xamarin.Forms;
using System.Threading.Tasks;
using BrainO.Pages;
using Xamarinos.LocalNotifications.Interfaces;
using Xamarinos.LocalNotifications;

#region custom usings

using BrainO.Constants;
using BrainO.Dependency;

using Xamarinos.AdMob.Forms;
using Xamarinos.AdMob.Forms.Abstractions;
using BrainO.Helpers;

using Brain_O.Localization;
using Brain_O.Localization.Dependency;

using SongStatus = BrainO.Constants.Strings.SongStatus;

#endregion

namespace BrainO
{
	public class App : Xamarin.Forms.Application
	{
		// State can be: "pause", "play", or "stop".
		public async Task PlaySongAsync(SongStatus accion)
		{
			// Each case sends the same sound name plus the status name as a string, and only play
			// also reapplies the saved Volume afterwards; any other value does nothing.
			switch (accion)
			{
				case SongStatus.play:
					await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", SongStatus.play.ToString(), App.Volume);
					await DependencyService.Get<ISoundManager>().VolumeSounds(App.Volume);
					break;
				case SongStatus.pause:
					await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", SongStatus.pause.ToString(), App.Volume);
					break;
				case SongStatus.stop:
					await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", SongStatus.stop.ToString(), App.Volume);
					break;
				default:
					break;
			}
		}

		public static double ScreenWidth { get; set; }
		public static double ScreenHeight { get; set; }

		public static bool IsLoggedIn
		{
			// Login state is derived, not stored: setting FacebookCurrentUserData to null is what
			// makes this property report logged out.
			get { return FacebookCurrentUserData != null; }
		}

		public static string Version { get; set; }

		public static UserModel FacebookCurrentUserData { get; set; }

		public static NavigationPage MainNavigation { get; set; }

		public static App MainApp { get; set; }

		public static IFacebookManager FacebookManager { get; set; }

		public static IInterstitialAdManager AdsInterstitial { get; set; }

		#region Notifications

		public static ILocalNotificationManager LocalNotificationManager { get; set; }

		#endregion

		public static INavigation Navigation { get; set; }

		#region settings

		/// <summary>
		/// Fetched anew on every access rather than cached, so each setting below reads and writes
		/// the shared instance directly.
		/// </summary>
		private static Preferences Preferences
		{
			get { return Preferences.getInstance(); }
		}

		public static bool Notifications
		{
			get { return Preferences.NotificationsEnabled; }
			set
			{
				Preferences.NotificationsEnabled = value;
			}
		}

		public static int Volume
		{
			get { return Preferences.Volume; }
			set
			{
				Preferences.Volume = value;
			}
		}

		public static bool SilentMusic
		{
			get { return Preferences.SilentMusic; }
			set
			{
				Preferences.SilentMusic = value;
			}
		}

		public static bool SoundButtons
		{
			get { return Preferences.SoundsEnabled; }
			set
			{
				Preferences.SoundsEnabled = value;
			}
		}

		public static bool ColorsGameTutorialShowedUp
		{
			get { return Preferences.ColorsGameTutorialShowedUp; }
			set
			{
				Preferences.ColorsGameTutorialShowedUp = value;
			}
		}

        #endregion

        #region methods

        public App()
		{
			// Set first so the static MainApp reference is available to anything reached from the
			// rest of the constructor.
			App.MainApp = this;
			BrainO.Helpers.AdsManager.SetAdInterval(3);

			App.FacebookManager = DependencyService.Get<IFacebookManager>();
			App.AdsInterstitial = CrossAdmobManager.Current;

			Localizator.Setup(DependencyService.Get<ILocale>());

			//**********************    N O T I F I C A T I O N S  ***************************
			LocalNotificationManager = DependencyService.Get<ILocalNotificationManager>();
			// Registration is skipped when no platform implementation is found, which leaves
			// LocalNotificationManager null.
			if (LocalNotificationManager != null)
			{
				LocalNotificationManager.RegisterService();
			}

			// The root page
			MainPage = new MasterPage();
		}

		#region states

		/// <summary>
		/// With SilentMusic on, music is stopped rather than paused, so startup does not leave the
		/// menu track running; OnResume repeats the same choice.
		/// </summary>
		protected override async void OnStart()
		{
			// Handle when your app starts
			if (!SilentMusic)
			{
				await PlaySongAsync(SongStatus.play);
			}
			else
			{
				await PlaySongAsync(SongStatus.stop);
			}
		}
		protected override async void OnSleep()
		{
			// Handle when your app sleeps
			await PlaySongAsync(SongStatus.pause);

			// Runs only after the pause request completes because of the await, though the
			// framework itself does not await this async void override.
			MathGamePage.PauseGame();
		}
		protected override async void OnResume()
		{
			// Handle when your app resumes
			if (!SilentMusic)
			{
				await PlaySongAsync(SongStatus.play);
			}
			else
			{
				await PlaySongAsync(SongStatus.stop);
			}

			MathGamePage.OnResume();
		}
        #endregion


		#region Notifications

		/// <summary>
		/// Clears every pending notification first, so at most one reminder is left scheduled, and
		/// only while reminders are on.
		/// </summary>
		public void LocalNotificationServiceRegistered()
		{
			// The unregister step comes before the Notifications check, so turning reminders off
			// still clears any that were scheduled earlier.
			if (LocalNotificationManager.IsServiceRegistered)
			{
				LocalNotificationManager.UnRegisterAllNotifications();
			}
			if (!Notifications)
			{
				return;
			}

			// The trigger time is noon of the following day: whether called at 08:00 or at 18:30,
			// it fires at 12:00:00 the next day and never on the same day.
			Notification notification = new Notification(
				new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0).AddDays(1),
				"Brain-O",
				Localizator.Localize("BrainoAlertNotifications"),
				true);

			LocalNotificationManager.RegisterLocalNotification(notification);
		}

		#endregion
        #endregion



    }
}
