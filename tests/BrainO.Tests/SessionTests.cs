/*
 * Walks the player's session through the screen: the login page at start, Facebook and guest
 * sign-in, staying signed in across Relaunch, logging out, the side menu, quitting and signing in
 * offline. AssertHome checks a signed-in state: the home page is visible and the open menu's first
 * touchable names the player, "Brain-O" for a guest and the OS user name for a Facebook player.
 * Relaunch starts the app again on the same HOME, so what sign-in stored is read back.
 */
using System;
using System.Linq;
using BrainO.Constants;
using BrainO.Pages;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace BrainO.Tests
{
    /// <summary>
    /// The player's session from the start: login page, Facebook and guest sign-in, relaunch,
    /// log out, the side menu, sleep, and signing in offline.
    /// </summary>
    public class SessionTests : PhoneTest
    {
        private class Offline : IConnectivity
        {
            public bool IsConnected
            {
                get { return false; }
            }
        }

        private void AssertHome(string playerName)
        {
            Assert.IsType<MainPageXaml>(Screen.VisiblePage);
            Screen.OpenMenu();
            Assert.Equal(playerName, Screen.Touchables[0]);
        }

        [Fact]
        public void FirstStartShowsHomeWithTheLoginPageOverIt()
        {
            Assert.IsType<LoginPage>(Screen.VisiblePage);
            // The login page sits over the app: the root's detail navigation page still has home
            // as its current page.
            var root = (MasterPage)Phone.App.MainPage;
            Assert.IsType<MainPageXaml>(((Xamarin.Forms.NavigationPage)root.Detail).CurrentPage);
        }

        [Theory]
        [InlineData("Login_Facebook_Btn", null)]
        [InlineData("SkipLogin", "Brain-O")]
        public void SigningInClosesTheLoginPageAndNamesThePlayerInTheMenu(string button, string name)
        {
            Screen.Tap(Localize(button));

            // A null name stands for the Facebook player, whose name is the OS user name.
            AssertHome(name ?? Environment.UserName);
        }

        [Theory]
        [InlineData("Login_Facebook_Btn", null)]
        [InlineData("SkipLogin", "Brain-O")]
        public void RelaunchSignsTheStoredPlayerInAgain(string button, string name)
        {
            Screen.Tap(Localize(button));

            Relaunch();

            AssertHome(name ?? Environment.UserName);
        }

        [Fact]
        public void LoggingOutFromHomeShowsTheLoginPageNowAndAtTheNextStart()
        {
            Screen.Tap(Localize("SkipLogin"));

            Screen.Tap(Localize("Disconnect_ButtonMP"));
            // Logging out needs the confirmation answer. The stored session is gone too, since a
            // relaunch also opens on the login page.
            Screen.Answer(Localize("AlertAccept"));

            Assert.IsType<LoginPage>(Screen.VisiblePage);
            Relaunch();
            Assert.IsType<LoginPage>(Screen.VisiblePage);
        }

        [Fact]
        public void AGuestAfterAFacebookPlayerSeesThePlaceholderPhotoInTheMenu()
        {
            Screen.Tap(Localize("Login_Facebook_Btn"));
            Screen.Tap(Localize("Disconnect_ButtonMP"));
            Screen.Answer(Localize("AlertAccept"));

            Screen.Tap(Localize("SkipLogin"));
            Screen.OpenMenu();

            var menu = Assert.IsType<FlyOutMenuPage>(Screen.VisiblePage);
            // After a switch from a Facebook player to a guest, the menu photo is a file image
            // placeholder, not the previous player's picture.
            Assert.Equal("icon_loading", Assert.IsType<FileImageSource>(menu.profileImage.Source).File);
        }

        [Fact]
        public void LoggingOutFromTheProfileShowsTheLoginPageNowAndAtTheNextStart()
        {
            Screen.Tap(Localize("Login_Facebook_Btn"));
            Screen.OpenMenu();
            Screen.Tap(Environment.UserName);

            Screen.Tap(Localize("ProfilePageDisconnectBtn"));
            Screen.Answer(Localize("AlertAccept"));

            Assert.IsType<LoginPage>(Screen.VisiblePage);
            Relaunch();
            Assert.IsType<LoginPage>(Screen.VisiblePage);
        }

        [Theory]
        [InlineData("FlyList_Home", typeof(MainPageXaml))]
        [InlineData("FlyList_Scores", typeof(ScoresPageXaml))]
        [InlineData("FlyList_Score_History", typeof(StatsPage))]
        [InlineData("FlyList_Settings", typeof(ConfigurationsPage))]
        [InlineData(null, typeof(ProfilePage))]
        public void EachSideMenuItemShowsItsPage(string item, Type page)
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.OpenMenu();

            // A null item taps the guest's name, the menu entry that opens the profile.
            Screen.Tap(item == null ? "Brain-O" : Localize(item));

            Assert.IsType(page, Screen.VisiblePage);
        }

        [Fact]
        public void AProfileShownFromAnAlertTakesThePagesPushedAfterIt()
        {
            Screen.Tap(Localize("SkipLogin"));
            var root = (MasterPage)Phone.App.MainPage;
            var pushed = new ContentPage();

            Phone.Loop.Post(async () =>
            {
                // The profile is shown through alert navigation and a page is pushed in the same
                // loop action; the pushed page must end on top rather than be covered by the
                // profile.
                root.NavigateAlertTo(new FlyOutMenuItem { Title = Localize("ProfilePageHomeItem"), TargetType = Strings.PageToShow.ProfilePage });
                await App.Navigation.PushAsync(pushed);
            });
            Phone.Loop.RunUntilIdle();

            Assert.Same(pushed, Screen.VisiblePage);
        }

        [Fact]
        public void QuitPausesTheMusic()
        {
            Screen.Tap(Localize("SkipLogin"));

            Phone.Quit();

            // Quitting pauses the menu music rather than stopping it.
            Assert.Equal("menussound pause", Phone.Sound.Played.Last());
        }

        [Fact]
        public void SigningInOfflineShowsTheNoConnectionToastAndStaysOnTheLoginPage()
        {
            // The reset sits in finally so the offline setting does not outlive this test, even if
            // the tap throws; this class has no Dispose that clears it.
            CrossConnectivity.Current = new Offline();
            try
            {
                Screen.Tap(Localize("Login_Facebook_Btn"));
            }
            finally
            {
                CrossConnectivity.Current = null;
            }

            Assert.Equal(Localize("MsjAlertTagWifi"), Phone.Toasts.Shown.Last());
            Assert.IsType<LoginPage>(Screen.VisiblePage);
            // The app also records no sign-in.
            Assert.False(App.IsLoggedIn);
        }
    }
}
