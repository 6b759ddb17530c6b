/*
 * Checks the settings page, reached from the side menu as a guest or Facebook player, and that its
 * switches and slider take effect and survive Relaunch on the same HOME. The constants number the
 * page's touchables from 1, the numbering SetSwitch and SetSlider take. Shown turns that number
 * into an index in the 0-based Touchables list to read a control's text. Effects are read from the
 * phone's records of sounds, scheduled notifications and volume.
 */
using System;
using System.IO;
using System.Linq;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarinos.LocalNotifications;
using Xunit;

namespace BrainO.Tests
{
    public class SettingsTests : PhoneTest
    {
        // The settings page's touchables, in screen order.
        private const int Reminders = 1;
        private const int Volume = 2;
        private const int Mute = 3;
        private const int ButtonSounds = 4;

        private void SignInAndOpenSettings(string button = "SkipLogin")
        {
            Screen.Tap(Localize(button));
            OpenSettings();
        }

        private void OpenSettings()
        {
            Screen.OpenMenu();
            Screen.Tap(Localize("FlyList_Settings"));
        }

        private string Shown(int touchable)
        {
            // The constants count from 1, so Reminders is Touchables[0].
            return Screen.Touchables[touchable - 1];
        }

        private Slider VolumeSlider()
        {
            // Single requires the page to have exactly one slider, the volume.
            return Screen.VisiblePage.Descendants().OfType<Slider>().Single();
        }

        [Fact]
        public void SettingsShowsThePlayersPhotoNameAndLastSeenDate()
        {
            SignInAndOpenSettings("Login_Facebook_Btn");

            // A Facebook player's photo is a URI image, compared with the stored image URL.
            var photo = (UriImageSource)Screen.VisiblePage.Descendants().OfType<CircleImage>().Single().Source;
            Assert.Equal(App.FacebookCurrentUserData.ImageUrl, photo.Uri.AbsoluteUri);
            string screen = Screen.Render();
            Assert.Contains(Localize("ConfigurationsNameLbl") + Environment.NewLine + "    " + Environment.UserName, screen);
            Assert.Contains(Localize("ConfigurationsLastSeenLbl") + Environment.NewLine + "    " + DateTime.Now.ToShortDateString(), screen);
        }

        [Fact]
        public void RemindersSwitchSchedulesOrRemovesTheReminderAndIsKept()
        {
            // Before any sign-in, one reminder is already scheduled, for tomorrow at 12:00.
            Notification atStart = Assert.Single(Phone.Notifications.Scheduled);
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(12), atStart.Date);
            SignInAndOpenSettings();

            Screen.SetSwitch(Reminders, false);
            Assert.Empty(Phone.Notifications.Scheduled);

            // The off state is kept: the relaunched app schedules nothing and shows the switch
            // off.
            Relaunch();
            Assert.Empty(Phone.Notifications.Scheduled);
            OpenSettings();
            Assert.Equal("switch off", Shown(Reminders));
            Screen.SetSwitch(Reminders, true);
            Notification reminder = Phone.Notifications.Scheduled.Last();
            // Turning the switch back on schedules a reminder for today at 13:00 with the
            // settings' notification text.
            Assert.Equal(DateTime.Today.AddHours(13), reminder.Date);
            Assert.Equal(Localize("ConfigurationsNotificacion"), reminder.Message);
        }

        [Fact]
        public void VolumeSliderSetsAndStoresTheVolumeAndIsDisabledWhileTheMusicIsMuted()
        {
            SignInAndOpenSettings();

            Screen.SetSlider(Volume, 30);
            Assert.Equal(30, Phone.Sound.Volume);
            Screen.SetSwitch(Mute, true);
            // Muting the music disables the slider; unmuting enables it again.
            Assert.False(VolumeSlider().IsEnabled);
            Screen.SetSwitch(Mute, false);
            Assert.True(VolumeSlider().IsEnabled);

            Relaunch();
            OpenSettings();
            // The stored 30 comes back after relaunch, shown on the slider's 0 to 100 range.
            Assert.Equal("slider 30 (0..100)", Shown(Volume));
        }

        [Fact]
        public void MuteMusicStopsOrPlaysTheMenuMusicAndIsKept()
        {
            SignInAndOpenSettings();

            Screen.SetSwitch(Mute, true);
            Assert.Equal("menussound stop", Phone.Sound.Played.Last());

            Relaunch();
            // With mute kept, the relaunched app never starts the menu music.
            Assert.DoesNotContain("menussound play", Phone.Sound.Played);
            OpenSettings();
            Assert.Equal("switch on", Shown(Mute));
            Screen.SetSwitch(Mute, false);
            Assert.Equal("menussound play", Phone.Sound.Played.Last());
        }

        [Fact]
        public void ButtonSoundsSwitchSilencesTheButtonsAndIsKept()
        {
            SignInAndOpenSettings();
            Screen.SetSwitch(ButtonSounds, false);

            Relaunch();
            OpenSettings();
            Assert.Equal("switch off", Shown(ButtonSounds));
            // Opening Acknowledgement is the tap used to hear a button sound; with the switch off,
            // none is recorded.
            Screen.Tap("Acknowledgement");
            Screen.Tap(Localize("CloseTag"));
            Assert.DoesNotContain("button startgame", Phone.Sound.Played);

            Screen.SetSwitch(ButtonSounds, true);
            Screen.Tap("Acknowledgement");
            Assert.Equal("button startgame", Phone.Sound.Played.Last());
        }

        [Fact]
        public void AcknowledgementShowsTheVersionOpensTheLinkAndCloses()
        {
            SignInAndOpenSettings();

            Screen.Tap("Acknowledgement");
            Assert.Contains(Localize("AcknowledgmentsPageVersion") + " " + App.Version, Screen.Render());
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            // Console output is captured around the tap, with the writer restored in finally,
            // because opening the link shows only as one printed "[open]" line.
            Console.SetOut(printed);
            try
            {
                Screen.Tap("Bensound.com");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal("[open] http://www.bensound.com/", printed.ToString().Trim());
            Screen.Tap(Localize("CloseTag"));
            // Opening and closing a second time shows that the page can be reopened and that
            // closing returns to settings.
            Screen.Tap("Acknowledgement");
            Screen.Tap(Localize("CloseTag"));
            Assert.IsType<ConfigurationsPage>(Screen.VisiblePage);
        }
    }
}
