using System.Threading.Tasks;
using Brain_O.Localization;
using Plugin.Toasts;
using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// Toasts, confirmations and the Facebook posts that follow them.
    /// </summary>
    public static class AlertManager
    {
        public static Task ShowToastCustom(string message)
        {
            return DependencyService.Get<IToastNotificator>().Notify("Brain-O", message);
        }

        /// <summary>
        /// The toast of a game's choose button.
        /// </summary>
        public static Task ShowToastSelectOption(string message)
        {
            return ShowToastCustom(message);
        }

        public static Task ShowToastNotDataToShare()
        {
            return ShowToastCustom(Localizator.Localize("AlertNoDataToShare"));
        }

        public static Task GameCenterToastNoConnect()
        {
            return ShowToastCustom(Localizator.Localize("AlertGameCenterNoConnect"));
        }

        /// <summary>
        /// Asks first, then posts the message to Facebook.
        /// </summary>
        public static async Task ShowCustomAlertShareMsgFB(string title, string message)
        {
            if (await Confirm(title, message, Localizator.Localize("AchivementShareFacebook_Btn")))
            {
                await App.FacebookManager.ShareMessage(message);
            }
        }

        /// <summary>
        /// Asks first, then posts the message with the named picture to Facebook.
        /// </summary>
        public static async Task ShowCustomAlertPublishImgFB(string title, string message, string image)
        {
            if (await Confirm(title, message, Localizator.Localize("AchivementShareFacebook_Btn")))
            {
                await App.FacebookManager.ShareImage(message, image);
            }
        }

        /// <summary>
        /// 1 when the player confirms, 0 otherwise.
        /// </summary>
        public static async Task<int> ShowCustomAlertDisconnectFB(string message)
        {
            return await Confirm("Brain-O", message, Localizator.Localize("AlertAccept")) ? 1 : 0;
        }

        private static async Task<bool> Confirm(string title, string message, string accept)
        {
            var answer = false;
            await DependencyService.Get<IDisplayAlertService>().ShowAlert(title, message, accept, Localizator.Localize("AlertCancel"), x => answer = x);
            return answer;
        }
    }
}
