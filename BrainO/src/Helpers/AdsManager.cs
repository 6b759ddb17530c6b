using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarinos.AdMob.Forms;

namespace BrainO.Helpers
{
    /// <summary>
    /// Shows an ad on the first eligible call and then once every AdInterval + 1 calls; with the
    /// default 3, calls 1, 5, 9 and so on.
    /// </summary>
    public static class AdsManager
    {
        // ads display parameters
		private static int AdCounter = 0;
        private static int AdInterval = 3;

        /// <summary>
		/// Sets the ad interval in which ads will be displayed.
		/// </summary>
		/// <param name="interval">Interval.</param>
		public static void SetAdInterval(int interval)
		{
			// Resetting the counter makes the next call eligible for an ad.
			AdCounter = 0;
            AdInterval = interval;
		}

		/// <summary>
		/// Shows an ad when the counter allows it,
        /// also adds a delay for android for ad process (consequence of ad dismiss problem)
		/// </summary>
		public static async Task TryDisplayAd()
		{
			if (AdCounter == 0)
			{
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    var hudManager = Xamarin.Forms.DependencyService.Get<BrainO.Core.IHudManager>();
                    hudManager.ShowLoadingHud(Brain_O.Localization.Localizator.Localize("loadingText"));

					// The callback hides the loading overlay on the UI thread once the ad flow
					// reports back.
					await CrossAdmobManager.Current.Show(() =>
					{
						Device.BeginInvokeOnMainThread(() => {
                            hudManager.HideHud();
                        });
					});

					//in Android the loading bar is lost due to ad appearing dismissing the loading bar
					if (Device.OS == TargetPlatform.Android)
						await Task.Delay(1000);
                }
                else
                {
                    // Offline, a toast is shown instead, and the slot still counts as used.
                    await AlertManager.ShowToastCustom(Brain_O.Localization.Localizator.Localize("MsjAlertTagWifi"));
				}
			}
			// The counter advances on every call, whether or not an ad was shown, so being offline
			// does not delay the next ad.
			if (AdCounter == AdInterval)
			{
				AdCounter = 0;
			}
            else
            {
                ++AdCounter;
            }
		}
    }
}
