// Stands in for Xamarinos.AdMob.Forms. A small replacement written from the app's callers; ads are
// not rebuilt: an interstitial "shows" by printing a line and then calling its callback.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarinos.AdMob.Forms.Abstractions;

namespace Xamarinos.AdMob.Forms.Abstractions
{
    /// <summary>
    /// Shows a full-screen ad.
    /// </summary>
    public interface IInterstitialAdManager
    {
        Task Show(Action onClosed);
    }
}

namespace Xamarinos.AdMob.Forms
{
    /// <summary>
    /// Gives the interstitial ad manager.
    /// </summary>
    public static class CrossAdmobManager
    {
        private static readonly IInterstitialAdManager current = new ConsoleInterstitialAdManager();

        public static IInterstitialAdManager Current
        {
            get { return current; }
        }

        private static string AdUnitId { get; set; }

        private static List<string> TestDeviceIds { get; set; }

        public static void Init(string adUnitId, List<string> testDeviceIds)
        {
            AdUnitId = adUnitId;
            TestDeviceIds = testDeviceIds;
        }
    }

    /// <summary>
    /// An interstitial that prints <c>[ad] interstitial shown</c> and closes at once.
    /// </summary>
    internal sealed class ConsoleInterstitialAdManager : IInterstitialAdManager
    {
        public Task Show(Action onClosed)
        {
            Console.Out.WriteLine("[ad] interstitial shown");
            if (onClosed != null)
            {
                onClosed();
            }

            return Task.CompletedTask;
        }
    }
}
