/*
 * Android host activity that starts the cross-platform app and links it with paired Wear devices.
 * OnCreate starts analytics and crash reporting, builds the Wearable API client, sets up Facebook,
 * Forms, image, ad, game-center and toast services, stores the version and screen size in dp on
 * App, then loads the App. OnStart and OnStop connect and disconnect the client, and the shared
 * mResolvingError flag coordinates them with OnConnectionFailed, OnConnected and OnActivityResult
 * around a resolution screen. SendData pushes scores, achievements and history to every connected
 * node from a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrainO.Droid.ServiceImplementations;
using Xamarin.Forms;
using Xamarinos.GameCenter.Forms;
using Android.Content;
using Xamarinos.AdMob.Forms.Android;
using Xamarinos.AdMob.Forms;
using BrainO.Constants;
using Android.Graphics;
using Android.Provider;
using System.IO;
using Android.Media;
using System.Collections;

// FACEBOOK
using Xamarin.Facebook;
using Xamarin.Facebook.AppEvents;

// TOASTS
using Plugin.Toasts;

//IMAGES
using BrainO.Droid.Helpers;
using Android.Util;

// ANDROID WEAR
using Android.Gms.Common.Apis;
using Android.Gms.Wearable;
using Android.Gms.Common;
using Java.Util.Concurrent;
using System.Threading.Tasks;
using Java.Lang;

// MOBILE CENTER
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Java.Net;

namespace BrainO.Droid
{
    /// <summary>
    /// Android Main Activity
    /// </summary>
    [Activity(Label = "Brain-O",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, IDataApiDataListener, IMessageApiMessageListener, INodeApiNodeListener, IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener
    {
        /// <summary>
        /// Static, so each OnCreate replaces it; OnActivityResult forwards the matching request
        /// code to it.
        /// </summary>
        public static Xamarin.Facebook.ICallbackManager CallbackManager;

        // ANDROID WEAR-------------------------------------------------------------------------------------------------------
        private const string Tag = "MainActivity";
        /// <summary>
        /// Request code given to StartResolutionForResult, matched in OnActivityResult to detect
        /// that the resolution has returned.
        /// </summary>
        private const int RequestResolveError = 1000;

        // Google API Client
        static IGoogleApiClient mGoogleApiClient;

        //Google Resolving Error Connection
        bool mResolvingError = false;
        /// <summary>
        /// Created in OnCreate on the UI thread, so actions posted to it run there.
        /// </summary>
        Android.OS.Handler handler;
        private IScheduledExecutorService generatorExecutor;
        private IScheduledFuture dataItemGeneratorFuture;

        /// <summary>
        /// Path under which SendStartActivityMessage sends its payload to each node.
        /// </summary>
        private const string StartActivityPath = "/start-activity";
        private const string CountPath = "/count";
        private const string ImagePath = "/image";
        private const string ImageKey = "photo";
        private const string CountKey = "count";
        private const int RequestImageCapture = 1;

        /// <summary>
        /// Returns at once; the blocking node lookup runs on the AsyncTask's background thread.
        /// </summary>
        public void SendData()
        {
            LOGD(Tag, "Generating RPC");
            new StartWearableActivityTask() { Activity = this }.Execute();
        }

        /// <summary>
        /// Does nothing unless Activity is set before Execute. The per-node sends are started
        /// without being awaited, so DoInBackground can return before they finish.
        /// </summary>
        class StartWearableActivityTask : AsyncTask
        {
            public MainActivity Activity;
            override protected Java.Lang.Object DoInBackground(params Java.Lang.Object[] para)
            {
                if (Activity != null)
                {
                    // Reading Nodes blocks until the connected-node query completes, which is why
                    // this runs off the UI thread.
                    foreach (var node in Activity.Nodes)
                    {
                        Activity.SendStartActivityMessage(node);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Version and screen size are stored on App before new App() is created, so they are
        /// already set when the App is built.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            MobileCenter.Start("<mobile-center-app-secret>", typeof(Analytics), typeof(Crashes));

            handler = new Android.OS.Handler();
            LOGD(Tag, "OnCreate");
            generatorExecutor = new ScheduledThreadPoolExecutor(1);

            // Wear-Mobile sync
            mGoogleApiClient = new GoogleApiClientBuilder(this).AddApi(WearableClass.API).AddConnectionCallbacks(this).AddOnConnectionFailedListener(this).Build();

            // initialize facebook SDK
            FacebookSdk.SdkInitialize(this);
            // Because the field is static, a recreated activity overwrites the previous manager.
            CallbackManager = CallbackManagerFactory.Create();

            // Setting Forms, Toasts, ImageCircle and AdMob services
            Xamarin.Forms.Forms.Init(this, bundle);

            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();

            AdBannerRenderer.Init();
            CrossAdmobManager.Init(Strings.AdMobKey, new List<string>(GameStrings.AndroidDeviceId));

            CrossGameCenterManager.Init();

            // Register toasts with DI
            DependencyService.Register<ToastNotification>(); // Register your dependency
            ToastNotification.Init(this);

            ToolbarResource = Resource.Layout.Toolbar;
            TabLayoutResource = Resource.Layout.Tabbar;

            //Set Android Version Code
            var ctx = ApplicationContext;
            var pInfo = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0);
            App.Version = pInfo.VersionName;

            var metrics = Resources.DisplayMetrics;
            // Converts pixels to dp by subtracting half a pixel and dividing by density; 1080 px
            // at density 3.0 gives (1080 - 0.5) / 3 ≈ 359.83 dp.
            var widthInDp = (metrics.WidthPixels - 0.5f) / metrics.Density;
            var heightInDp = (metrics.HeightPixels - 0.5f) / metrics.Density;

            App.ScreenWidth = widthInDp;
            App.ScreenHeight = heightInDp;

            // App.MainApp is read on the very next line.
            LoadApplication(new App());

            App.MainApp.LocalNotificationServiceRegistered();
        }

        /// <summary>
        /// Each result goes first to the game-center helper, then to the Wear resolution check,
        /// then to Facebook; a cancelled result skips only the Facebook step.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (GameCenterManagerImplementation.GameHelper != null)
            {
                GameCenterManagerImplementation.GameHelper.OnActivityResult(requestCode, resultCode, data);
            }

            // The resolution has ended either way: the flag is cleared, and on success the client
            // connects again unless it already is.
            if (requestCode == RequestResolveError)
            {
                mResolvingError = false;
                // After a cancelled resolution the client stays disconnected until the next
                // OnStart, which connects it because the flag is now cleared.
                if (resultCode == Result.Ok && !mGoogleApiClient.IsConnecting && !mGoogleApiClient.IsConnected)
                {
                    mGoogleApiClient.Connect();
                }
            }

            if (resultCode == Result.Canceled)
                return;

            // Only this request code is passed on to the Facebook callback manager.
            if (requestCode == 64206)
            {
                CallbackManager.OnActivityResult(requestCode, (int)resultCode, data); // Facebook Callback
            }
        }

        /// <summary>
        /// Only the game-center feature request is handled; other permission results are ignored.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == GameCenterManagerImplementation.GameHelper.RequestGameCenterFeatureId)
            {
                //Persist achievement and score in local storage
                GameCenterManagerImplementation.GameHelper.SaveAutoLoginData();
            }
        }

        #region Facebook Events
        /// <summary>
        /// Paired with OnPause, so Facebook app events count the app as active only between resume
        /// and pause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            AppEventsLogger.ActivateApp(this); // Facebook
        }

        protected override void OnPause()
        {
            base.OnPause();
            AppEventsLogger.DeactivateApp(this); // Facebook
        }
        #endregion

        /// <summary>
        /// While a resolution is pending the client is left connected, so the result can still
        /// drive the reconnect in OnActivityResult.
        /// </summary>
        protected override void OnStop()
        {

            // Wear-------------------
            if (GameCenterManagerImplementation.GameHelper != null)
            {
                GameCenterManagerImplementation.GameHelper.Stop();
            }

            if (!mResolvingError)
            {
                mGoogleApiClient.Disconnect();
            }
            base.OnStop();
            //------------------------
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Wear-------------------
            if (GameCenterManagerImplementation.GameHelper != null)
            {
                GameCenterManagerImplementation.GameHelper.Start();
            }

            // Skipped during a resolution; OnConnected clears the flag once a connection succeeds,
            // and OnActivityResult when the resolution returns.
            if (!mResolvingError)
            {
                mGoogleApiClient.Connect();
            }
            //------------------------
        }

        // Android Wear Events
        public async void OnConnected(Bundle connectionHint)
        {

            LOGD(Tag, "Google API CLient was connected");
            mResolvingError = false;
            // Listeners are registered only once connected, one after another: data, then message,
            // then node.
            await WearableClass.DataApi.AddListenerAsync(mGoogleApiClient, this);
            await WearableClass.MessageApi.AddListenerAsync(mGoogleApiClient, this);
            await WearableClass.NodeApi.AddListenerAsync(mGoogleApiClient, this);
        }

        public void OnConnectionSuspended(int cause)
        {
            LOGD(Tag, "Connection to Google API client was suspended");
        }

        /// <summary>
        /// Three outcomes: ignored while a resolution is showing, the resolution screen is launched
        /// when one is offered, and otherwise the listeners are removed.
        /// </summary>
        public async void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            if (mResolvingError)
            {
                // Already attempting to resolve an error.
                return;
            }
            else if (result.HasResolution)
            {
                try
                {
                    // Set before launching, so further failures are ignored and OnStart and OnStop
                    // leave the client alone until the result returns.
                    mResolvingError = true;
                    result.StartResolutionForResult(this, RequestResolveError);
                }
                catch (IntentSender.SendIntentException)
                {
                    // There was an error with the resolution intent. Try again.
                    mGoogleApiClient.Connect();
                }
            }
            else
            {
                Log.Error(Tag, "Connection to Google API client has failed");
                mResolvingError = false;
                await WearableClass.DataApi.RemoveListenerAsync(mGoogleApiClient, this);
                await WearableClass.MessageApi.RemoveListenerAsync(mGoogleApiClient, this);
                await WearableClass.NodeApi.RemoveListenerAsync(mGoogleApiClient, this);
            }
        }

        /// <summary>
        /// The events are copied into a list, so the UI-thread lambda works on its own collection
        /// rather than on the buffer.
        /// </summary>
        public void OnDataChanged(DataEventBuffer dataEvents)
        {
            LOGD(Tag, $"OnDataChanged: {dataEvents}");

            var events = new List<IDataEvent>();
            events.AddRange(dataEvents);

            RunOnUiThread(
                () =>
                {
                    foreach (var ev in events)
                    {
                    }
                });
        }

        public void OnMessageReceived(IMessageEvent messageEvent)
        {
            LOGD(Tag, $"OnMessageReceived() A message from the watch was received: {messageEvent.RequestId} {messageEvent.Path}");
            handler.Post(() =>
            {
                return;
            });
        }

        public void OnPeerConnected(INode peer)
        {
            LOGD(Tag, $"OnPeerConencted: {peer}");
            handler.Post(() =>
            {
                return;
            });
        }

        public void OnPeerDisconnected(INode peer)
        {
            LOGD(Tag, $"OnPeerDisconnected: {peer}");
            handler.Post(() =>
            {
                $"{peer}".ToString();
                return;
            });
        }

        /// <summary>
        /// Blocks on .Result until the query ends, so it must not be read on the UI thread; the set
        /// drops duplicate ids and is empty when no node is connected.
        /// </summary>
        private ICollection<string> Nodes
        {
            get
            {
                HashSet<string> results = new HashSet<string>();
                var nodes = WearableClass.NodeApi.GetConnectedNodesAsync(mGoogleApiClient).Result;
                foreach (var node in nodes.Nodes)
                {
                    results.Add(node.Id);
                }
                return results;
            }
        }

        /// <summary>
        /// Sends App.IsLoggedIn, scores, achievements and history joined by '&amp;'; the receiver
        /// can split this back into four fields only if no part contains '&amp;'.
        /// </summary>
        private async Task SendStartActivityMessage(string node)
        {
            string FullScoreData = DataForWearableHelper.ScoresForWear();
            string achievements = DataForWearableHelper.AchievementsForWear();
            string History = DataForWearableHelper.ScoreHistoryForWearable();

            var value = App.IsLoggedIn + "&" + FullScoreData + "&" + achievements + "&" + History;

            // UTF-8 keeps non-ASCII characters, such as an accented player name.
            var payload = Encoding.UTF8.GetBytes(value);
            // A failed status is logged only; there is no retry and nothing is thrown.
            var result = await WearableClass.MessageApi.SendMessageAsync(mGoogleApiClient, node, StartActivityPath, payload);
            if (!result.Status.IsSuccess)
            {
                Log.Error(Tag, $"Failed to send message with status code: {result.Status.StatusCode}");

                System.Console.WriteLine("Error al enviar");
            }
            System.Console.WriteLine(result.Status);
        }
        /// <summary>
        /// Android's default level for a tag is INFO, so debug lines appear only once the tag's
        /// level is raised.
        /// </summary>
        private static void LOGD(string tag, string message)
        {
            if (Log.IsLoggable(tag, Android.Util.LogPriority.Debug))
            {
                Log.Debug(tag, message);
            }
        }
        // --------------------------------------------------------------------------------------------------------------------------
    }
}
