// Stands in for Plugin.Toasts (Toasts.Forms.Plugin). A small replacement written from the app's
// callers: the notificator contract; showing a toast is left to the phone's display object.

using System.Threading.Tasks;

namespace Plugin.Toasts
{
    /// <summary>
    /// Shows a short notification to the player.
    /// </summary>
    public interface IToastNotificator
    {
        Task Notify(string title, string description);
    }

    /// <summary>
    /// The notificator the app registers. It forwards to the phone's display object handed to
    /// <see cref="Init"/> when that object can show toasts, and otherwise does nothing.
    /// </summary>
    public class ToastNotification : IToastNotificator
    {
        private static volatile object display;

        public static void Init(object platform)
        {
            display = platform;
        }

        public Task Notify(string title, string description)
        {
            var notificator = display as IToastNotificator;
            if (notificator != null && !(notificator is ToastNotification))
            {
                return notificator.Notify(title, description) ?? Task.CompletedTask;
            }

            return Task.CompletedTask;
        }
    }
}
