/*
 * Relays a broadcast to CalendarAlarmService. The received intent's action and its Title and
 * Message extras are copied onto a new service intent, which is then started.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using Java.Util;

namespace BrainO.Droid.LocalNotifications
{
    [BroadcastReceiver]
    public class CalendarReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            var title = intent.GetStringExtra("Title");
            var message = intent.GetStringExtra("Message");
            var serviceIntent = new Intent(context, typeof(CalendarAlarmService));
            serviceIntent.SetData(Android.Net.Uri.Parse("custom://" + action));
            serviceIntent.SetAction(action);
            serviceIntent.PutExtra("Title", title);
            serviceIntent.PutExtra("Message", message);
            context.StartService(serviceIntent);
        }

    }
}
