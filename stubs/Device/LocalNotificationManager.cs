// Stands in for the phone's part: Droid/LocalNotifications (the Android alarm service behind
// Xamarinos.LocalNotifications).

using System;
using System.Collections.Generic;
using Xamarinos.LocalNotifications;
using Xamarinos.LocalNotifications.Interfaces;

namespace BrainO.Device
{
    /// <summary>
    /// Keeps and prints the scheduled notifications; nothing fires.
    /// </summary>
    public class LocalNotificationManager : ILocalNotificationManager
    {
        private readonly List<Notification> scheduled = new List<Notification>();

        public IReadOnlyList<Notification> Scheduled
        {
            get { return scheduled; }
        }

        public bool IsServiceRegistered { get; private set; }

        public void RegisterService()
        {
            IsServiceRegistered = true;
        }

        public void RegisterLocalNotification(Notification notification)
        {
            scheduled.Add(notification);
            Console.WriteLine("[notification] " + notification.Date.ToString("yyyy-MM-dd HH:mm") + " " + notification.Title + ": " + notification.Message);
        }

        public void UnRegisterAllNotifications()
        {
            scheduled.Clear();
        }
    }
}
