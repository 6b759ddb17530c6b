// Stands in for the phone's part: the Android display that Plugin.Toasts' ToastNotification is
// initialised with in MainActivity (ToastNotification.Init(this)).

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Toasts;

namespace BrainO.Device
{
    /// <summary>
    /// Shows toasts by printing them, and keeps their texts.
    /// </summary>
    public class ToastDisplay : IToastNotificator
    {
        private readonly List<string> shown = new List<string>();

        /// <summary>
        /// The texts of the toasts shown, in order.
        /// </summary>
        public IReadOnlyList<string> Shown
        {
            get { return shown; }
        }

        public Task Notify(string title, string description)
        {
            lock (shown)
            {
                shown.Add(description);
            }

            Console.WriteLine("[toast] " + description);
            return Task.CompletedTask;
        }
    }
}
