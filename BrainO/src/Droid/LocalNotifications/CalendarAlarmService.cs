using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;

namespace BrainO.Droid.LocalNotifications
{
    /// <summary>
    /// Started by CalendarReceiver: posts one notification with the "Title" and "Message" extras
    /// it was started with, then stops.
    /// </summary>
    [Service]
    public class CalendarAlarmService : Service
    {
        /// <summary>
        /// One id for every reminder, so a new one replaces a reminder still showing.
        /// </summary>
        const int NotificationId = 1000;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // A restart by the system may pass a null intent; there is nothing to post then.
            if (intent != null)
            {
                var title = intent.GetStringExtra("Title");
                var message = intent.GetStringExtra("Message");

                // Tapping the notification opens the game.
                var openApp = new Intent(this, typeof(MainActivity));
                var pendingIntent = PendingIntent.GetActivity(this, 0, openApp, PendingIntentFlags.UpdateCurrent);

                var notification = new NotificationCompat.Builder(this)
                    .SetSmallIcon(Resource.Drawable.icon_loading)
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetContentIntent(pendingIntent)
                    .SetAutoCancel(true)
                    .Build();

                NotificationManagerCompat.From(this).Notify(NotificationId, notification);
            }

            StopSelf(startId);
            return StartCommandResult.NotSticky;
        }
    }
}
