/*
 * Shows a two-button alert on the main page and hands the player's choice to a callback instead of
 * returning it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(BrainO.DisplayAlertService))]
namespace BrainO
{
    /// <summary>
    /// Alerts through Xamarin.Forms' DisplayAlert on the application's page.
    /// </summary>
    public class DisplayAlertService : IDisplayAlertService
    {
        public async Task ShowAlert(string title, string message, string accept, string cancel, Action<bool> callback)
        {
            var answer = await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
            // The answer is true for accept and false for cancel, and a null callback drops it.
            callback?.Invoke(answer);
        }
    }
}
