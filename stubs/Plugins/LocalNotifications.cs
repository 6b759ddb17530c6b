// Stands in for Xamarinos.LocalNotifications. A small replacement written from the app's callers:
// the contract only; the phone implements the notification manager.

using System;

namespace Xamarinos.LocalNotifications
{
    /// <summary>
    /// A notification to be shown at a given time.
    /// </summary>
    public class Notification
    {
        public Notification(DateTime date, string title, string message, bool repeat)
        {
            Date = date;
            Title = title;
            Message = message;
            Repeat = repeat;
        }

        public DateTime Date { get; }

        public string Title { get; }

        public string Message { get; }

        public bool Repeat { get; }
    }
}

namespace Xamarinos.LocalNotifications.Interfaces
{
    /// <summary>
    /// Schedules local notifications on the device.
    /// </summary>
    public interface ILocalNotificationManager
    {
        bool IsServiceRegistered { get; }

        void RegisterService();

        void RegisterLocalNotification(Notification notification);

        void UnRegisterAllNotifications();
    }
}
