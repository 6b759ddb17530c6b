/*
 * Sets up a game page's toolbar: a Close item always, and also a Help item when the page title
 * matches the colors game title. Close detaches its own handler while a leave-or-continue alert is
 * open. On a page titled as the letter game, it pauses the page by reflection before the alert and
 * unpauses it on continue. Choosing to leave pops the page. Help likewise detaches itself while
 * the tutorial page is pushed modally.
 */
using System;
using Brain_O.Localization;
using Xamarin.Forms;
using BrainO.Views;

namespace BrainO.Extentions
{
    public static class ContentPageExtensions
    {
        public static void AddCloseGameBarButton(this ContentPage page)
        {
            // Clearing first keeps repeated calls from stacking duplicate Close or Help items on
            // the same page.
            page.ToolbarItems.Clear();
            var gamePageType = page.GetType();
            var closeTI = new ToolbarItem();
            // Declared as null before it is assigned, so the lambda can refer to itself to
            // unsubscribe and later resubscribe.
            EventHandler OnExitClicked = null;
            closeTI.Text = "Close";
            closeTI.Icon="ic_clear_white";
            OnExitClicked = async (s,e)=>
            {
                // Detaching first means further taps do nothing while the alert is open, so only
                // one alert is shown at a time.
                closeTI.Clicked -= OnExitClicked;
                
                if(page.Title == Localizator.Localize("LetterPageTitle")){
                    // PauseGame is looked up by name on the page's runtime type; if the type has
                    // no public method of that name, the step is skipped.
                    var pauseMethod = gamePageType.GetMethod("PauseGame");
                    if (pauseMethod != null)
                        pauseMethod.Invoke(page, null);
                }
                var displayAlert = Xamarin.Forms.DependencyService.Get<IDisplayAlertService>();
                await displayAlert.ShowAlert(
                    Localizator.Localize("LeaveGameAlertTitle"), 
                    Localizator.Localize("LeaveGameAlertMessage"),
                    Localizator.Localize("LeaveGameAlertPlay"), 
                    Localizator.Localize("LeaveGameAlertExit"),
                    (x) =>
                    {
                        // When x is false, the page is popped and the handler stays detached.
                        // Otherwise the game is unpaused and Close is armed again.
                        if(!x)
        				{
                            OnExitClicked = null;
        					page.Navigation.PopAsync();
        				}
        				else
        				{
                            if(page.Title == Localizator.Localize("LetterPageTitle")){
                                var unPauseMethod = gamePageType.GetMethod("UnPauseGame");
                                if(unPauseMethod != null)
                                    unPauseMethod.Invoke(page, null);
                            }
                            // Re-attaching the same delegate restores Close for the next tap after
                            // the player chooses to stay.
                            closeTI.Clicked += OnExitClicked;
        				}
                    });
            };
            closeTI.Clicked += OnExitClicked;
			EventHandler OnHelpClicked = null;
			var helpTI = new ToolbarItem();
			helpTI.Text = "Help";
			OnHelpClicked = async (s, e) =>
			{
				// Help is detached only until PushModalAsync completes, so a second tap during the
				// push animation cannot stack another tutorial page.
				helpTI.Clicked -= OnHelpClicked;

				await page.Navigation.PushModalAsync(new ColorsTutorialPage());

				helpTI.Clicked += OnHelpClicked;
			};
			helpTI.Clicked += OnHelpClicked;

			// Help appears only on the page whose title matches the colors game, and it is added
			// before Close.
			if (page.Title == Localizator.Localize("PageColorsTitle")) 
			{
				page.ToolbarItems.Add(helpTI);
				page.ToolbarItems.Add(closeTI);
			}
			else 
			{
				page.ToolbarItems.Add(closeTI);
			}
        }
    }
}
