// Stands in for the phone's part: Droid/MainActivity.cs and Xamarin.Forms' Android platform
// (Forms.Init, LoadApplication), which start the app on a phone.

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrainO.Constants;
using BrainO.Core;
using BrainO.Dependency;
using BrainO.Droid;
using Brain_O.Localization.Dependency;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarinos.AdMob.Forms;
using Xamarinos.GameCenter.Forms;
using Xamarinos.LocalNotifications.Interfaces;

namespace BrainO.Device
{
    /// <summary>
    /// The stand-in phone: starts the app as MainActivity.OnCreate does and gives its screen,
    /// main loop and phone services.
    /// </summary>
    public class Phone
    {
        private static bool platformReady;
        private static Phone current;

        private Phone(bool realTime)
        {
            Loop = new MainLoop(realTime);
            Screen = new Screen(this);
        }

        public App App { get; private set; }

        public Screen Screen { get; }

        public MainLoop Loop { get; }

        public SoundManager Sound { get; } = new SoundManager();

        public ToastDisplay Toasts { get; } = new ToastDisplay();

        public FacebookAccount Facebook { get; } = new FacebookAccount();

        public LocalNotificationManager Notifications { get; } = new LocalNotificationManager();

        public HudManager Hud { get; } = new HudManager();

        /// <summary>
        /// Starts the app like a fresh process. With realTime the main loop runs on its own
        /// thread on the real clock; otherwise the calling thread is the main thread and time
        /// moves only through <see cref="MainLoop.Advance"/>.
        /// </summary>
        public static Phone Start(bool realTime = false)
        {
            if (current != null)
            {
                current.Loop.Stop();
                current.Screen.Detach();
            }

            var phone = new Phone(realTime);
            current = phone;
            MainLoop.Current = phone.Loop;
            phone.Loop.Invoke(phone.OnCreate);
            phone.Loop.RunUntilIdle();
            return phone;
        }

        /// <summary>
        /// Sends the app to sleep, as leaving it does.
        /// </summary>
        public void Quit()
        {
            Loop.Invoke(() => App.SendSleep());
            Loop.RunUntilIdle();
        }

        public void Resume()
        {
            Loop.Invoke(() => App.SendResume());
            Loop.RunUntilIdle();
        }

        private void OnCreate()
        {
            if (!platformReady)
            {
                Xamarin.Forms.Device.PlatformServices = new PlatformServices();
                Xamarin.Forms.Device.Info = new PhoneDeviceInfo();
                Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                platformReady = true;
            }

            (Ticker.Default as LoopTicker)?.Rearm();
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            SqliteHelper.deleteInstance();

            DependencyService.RegisterSingleton<ISoundManager>(Sound);
            DependencyService.RegisterSingleton<ILocale>(new Locale());
            DependencyService.RegisterSingleton<IHudManager>(Hud);
            DependencyService.RegisterSingleton<IFacebookManager>(Facebook);
            DependencyService.RegisterSingleton<ILocalNotificationManager>(Notifications);
            DependencyService.RegisterSingleton<IHelperPlataform>(new HelperPlataform_Droid());

            CrossAdmobManager.Init(Strings.AdMobKey, new List<string>(GameStrings.AndroidDeviceId));
            CrossGameCenterManager.Init();
            DependencyService.Register<ToastNotification>();
            ToastNotification.Init(Toasts);

            App.Version = (Assembly.GetEntryAssembly() ?? typeof(Phone).Assembly).GetName().Version.ToString(2);
            App.ScreenWidth = 360;
            App.ScreenHeight = 640;
            App.FacebookCurrentUserData = null;

            App = new App();
            Application.Current = App;
            App.SendStart();
            App.MainApp.LocalNotificationServiceRegistered();
            Screen.Show();
        }
    }
}
