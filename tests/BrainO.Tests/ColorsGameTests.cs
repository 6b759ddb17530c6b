using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BrainO.Constants;
using BrainO.Pages;
using BrainO.ViewModels;
using BrainO.Views;
using Xamarin.Forms;
using Xunit;

namespace BrainO.Tests
{
    /// <summary>
    /// The Colors game on the stand-in phone. The colour names come on Device.StartTimer ticks of
    /// 1250 ms (run with the fake clock); the pauses before "choose" and the next level are
    /// Thread.Sleep on background threads, waited for in real time.
    /// </summary>
    public class ColorsGameTests : PhoneTest
    {
        /// <summary>
        /// The marker pictures the tests compare against: Neutral before an answer, Approved after
        /// a right tap and Incorrect after a wrong one, as the assertions below use them.
        /// </summary>
        private const string Neutral = "icon_profile";
        private const string Approved = "loading_brain_o_1";
        private const string Incorrect = "memory_roja";

        /// <summary>
        /// The tests look up each value from Sequence in this array to get the localized name they
        /// expect on screen. The array's length of 10 also bounds the wrong-colour pick in the
        /// retry test.
        /// </summary>
        private static readonly string[] ColorKeys = { "Red", "Yellow", "Blue", "Green", "Gray", "Pink", "Orange", "Brown", "Purple", "Black" };

        #region Helpers
        private List<string> Lines
        {
            // The whole screen is rendered again on every read and split into trimmed lines.
            // Assertions can then match a whole line, such as the level label with its number,
            // without also matching a longer line that merely contains it.
            get { return Screen.Render().Split(Environment.NewLine).Select(line => line.Trim()).ToList(); }
        }

        private void OpenColors()
        {
            // Lets the same path run whether or not the login page is showing, as it may be on a
            // fresh app or after Relaunch.
            if (Screen.VisiblePage is LoginPage)
            {
                Screen.Tap(Localize("SkipLogin"));
            }

            Screen.Tap(Localize("ButtonColorsGame"));
            Screen.Tap(Localize("StartGameButton"));
        }

        /// <summary>
        /// Opens the game the first time: through the tutorial, closed with its button.
        /// </summary>
        private ColorsGamePage StartGame()
        {
            // Closing the tutorial assumes it is showing, which the first test shows happens only
            // on the app's first game.
            OpenColors();
            Screen.Tap(Localize("CloseTag"));
            return Assert.IsType<ColorsGamePage>(Screen.VisiblePage);
        }

        /// <summary>
        /// The colours the game keeps for the level, as indices of its colour list.
        /// </summary>
        private static List<int> Sequence(ColorsGamePage page)
        {
            FieldInfo field = typeof(ColorsGameViewModel).GetField("Sequence", BindingFlags.NonPublic | BindingFlags.Instance);
            // ToList copies the list, so later changes made by the game do not alter the list a
            // test is holding.
            return ((List<int>)field.GetValue(page.BindingContext)).ToList();
        }

        /// <summary>
        /// The pictures of the marker row, as the page shows them.
        /// </summary>
        private static string[] Markers(ColorsGamePage page)
        {
            // Every LargeImageView under the page is taken as a marker. An empty array means the
            // row has not been built yet, as while the names are still being shown.
            return page.Descendants().OfType<LargeImageView>().Select(view => ((LargeImage)view.Content).ImageSource).ToArray();
        }

        private void WaitUntil(Func<bool> done)
        {
            // Ten-second real-time deadline. Each pass sleeps 50 ms so the game's background
            // Thread.Sleep pauses can elapse, then runs the loop until idle so that queued work
            // reaches the screen.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Thread.Sleep(50);
                Phone.Loop.RunUntilIdle();
            }
        }

        private void WaitForLevel(int level)
        {
            // The expected line is the localized level label, a space and the number; level 3
            // matches the label followed by " 3".
            WaitUntil(() => Lines.Contains(Localize("ColorsVieModelLevelLbl") + " " + level));
        }

        /// <summary>
        /// Runs the level's ticks and waits for "choose".
        /// </summary>
        private void ShowLevel(int level)
        {
            WaitForLevel(level);
            // A level of n colours needs n ticks, so level 3 advances 3750 ms in one step.
            // "Choose!" only appears after a real-time pause, which is why the WaitUntil follows.
            Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250 * level));
            WaitUntil(() => Lines.Contains(Localize("ColorsViewModelChooseLbl") + "!"));
        }

        /// <summary>
        /// Taps a paint button: they show their pictures' names, red (paint_1) first.
        /// </summary>
        private void TapColor(int color)
        {
            // Tap numbers are one-based while FindIndex is zero-based. If red is at list index 4,
            // colour 0 is tap 5 and colour 2 is tap 7.
            int red = Screen.Touchables.ToList().FindIndex(text => text.StartsWith("(paint_1)"));
            Screen.Tap(red + 1 + color);
        }

        private static List<ScoreModel> StoredScores()
        {
            // Among all registered score managers, takes the one of type LocalDB. The assertions
            // therefore see what the game saved locally under the app's user id.
            IScoreManager local = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).First(manager => manager.GetScoreManagerType() == ScoreManagerType.LocalDB);
            return local.GetScores(Strings.UserId);
        }
        #endregion

        [Fact]
        public void TheFirstGameShowsTheTutorialOnceAndClosingItStartsLevelOne()
        {
            OpenColors();
            // On a fresh app, Start shows the tutorial before the game.
            Assert.IsType<ColorsTutorialPage>(Screen.VisiblePage);

            Screen.Tap(Localize("CloseTag"));
            var page = Assert.IsType<ColorsGamePage>(Screen.VisiblePage);
            WaitForLevel(1);
            Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250));
            // Level 1 holds exactly one colour. After one tick it is shown as "1-1 " and its name:
            // the level number, a dash and the colour's position in the sequence.
            Assert.Contains("1-1 " + Localize(ColorKeys[Assert.Single(Sequence(page))]), Lines);

            // After a relaunch the tutorial does not show again, and Start goes straight to the
            // game.
            Relaunch();
            OpenColors();
            Assert.IsType<ColorsGamePage>(Screen.VisiblePage);
        }

        [Fact]
        public void ALevelShowsItsColorNamesOneByOneThenChooseAndOneNeutralMarkerPerColor()
        {
            ColorsGamePage page = StartGame();
            ShowLevel(1);
            TapColor(Sequence(page)[0]);
            WaitForLevel(2);

            // Each tick names the next colour, first "2-1" and then "2-2". The marker row stays
            // empty while the names are shown.
            for (int shown = 1; shown <= 2; shown++)
            {
                Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250));
                Assert.Contains("2-" + shown + " " + Localize(ColorKeys[Sequence(page)[shown - 1]]), Lines);
                Assert.Empty(Markers(page));
            }

            WaitUntil(() => Lines.Contains(Localize("ColorsViewModelChooseLbl") + "!"));
            // Once "choose!" appears, there is one neutral marker for each colour of the level.
            Assert.Equal(new[] { Neutral, Neutral }, Markers(page));
        }

        [Fact]
        public void RepeatingEachSequenceAddsTenPointsALevelAndLevelTenEndsTheGameWith100Points()
        {
            ColorsGamePage page = StartGame();
            for (int level = 1; level <= 10; level++)
            {
                ShowLevel(level);
                List<int> sequence = Sequence(page);
                Assert.Equal(level, sequence.Count);
                // Each tap except the last must turn its own marker to Approved. The last tap ends
                // the level, so the points are checked instead: 10 per level, for example 30 after
                // level 3.
                for (int i = 0; i < level - 1; i++)
                {
                    TapColor(sequence[i]);
                    Assert.Equal(Approved, Markers(page)[i]);
                }

                TapColor(sequence[level - 1]);
                Assert.Contains((10 * level) + " Pts.", Lines);
            }

            // The achievement page arrives after a real-time pause. Closing it shows the won alert
            // for 100 points, and exactly one Colors score of 100 is stored.
            WaitUntil(() => Screen.VisiblePage is AchievementPage);
            Screen.Tap(Localize("CloseTag"));
            Assert.Equal(Localize("YouWonText") + " 100 " + Localize("PtsIntGameColorsText"), Screen.Alert.Message);
            ScoreModel score = Assert.Single(StoredScores());
            Assert.Equal(GameType.Colors, score.Type);
            Assert.Equal(100, score.Score);

            // Play again restarts at level 1 with a sequence of one colour.
            Screen.Answer(Localize("PlayAgain"));
            ShowLevel(1);
            Assert.Single(Sequence(page));
        }

        [Fact]
        public void APageThatAppearsBeforeItsFirstLayoutStillStartsTheGame()
        {
            // Setting the flag skips the tutorial so the page can be made directly. Appearing is
            // posted to the loop and run before any layout, and one tick must still deal the first
            // colour.
            App.ColorsGameTutorialShowedUp = true;
            var page = new ColorsGamePage();

            Phone.Loop.Post(() => page.SendAppearing());
            Phone.Loop.RunUntilIdle();

            Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250));
            Assert.Single(Sequence(page));
        }

        [Fact]
        public void AWrongColorMarksTheMarkerIncorrectAndWithNoPointsOffersRetryOrExit()
        {
            ColorsGamePage page = StartGame();
            ShowLevel(1);

            // Adding one modulo 10 picks a colour that is never the right one; a right colour of 9
            // gives 0.
            TapColor((Sequence(page)[0] + 1) % ColorKeys.Length);
            Assert.Equal(new[] { Incorrect }, Markers(page));

            // The alert comes after a real-time pause. No score is stored because the player has
            // no points, and Retry starts level 1 again.
            WaitUntil(() => Screen.Alert != null);
            Assert.Equal(Localize("TryAgainLegend"), Screen.Alert.Message);
            Assert.Equal(Localize("Retry"), Screen.Alert.Accept);
            Assert.Equal(Localize("LeaveGameAlertExit"), Screen.Alert.Cancel);
            Assert.Empty(StoredScores());
            Screen.Answer(Localize("Retry"));
            ShowLevel(1);
        }

        [Fact]
        public void TapsBeforeTheSequenceHasBeenShownDoNothing()
        {
            ColorsGamePage page = StartGame();
            // Taps all ten colours while the names are still being dealt; none of these taps may
            // count.
            for (int color = 0; color < ColorKeys.Length; color++)
            {
                TapColor(color);
            }

            Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250));
            // This tap gives the right colour, but before "choose!" appears. It must still leave
            // no marker and no alert, and the score stays at zero.
            TapColor(Sequence(page)[0]);

            Assert.Empty(Markers(page));
            Assert.Null(Screen.Alert);
            WaitUntil(() => Markers(page).Length == 1);
            Assert.Equal(new[] { Neutral }, Markers(page));
            Assert.Contains("0Pts", Lines);
        }

        [Fact]
        public void AGameInProgressGoesOnAfterTheHelpTutorial()
        {
            ColorsGamePage page = StartGame();
            ShowLevel(1);

            // Help is opened mid-level. After closing it and one more tick, the same one-colour
            // sequence is still accepted and leads to level 2.
            Screen.Tap("Help");
            Screen.Tap(Localize("CloseTag"));
            Phone.Loop.Advance(TimeSpan.FromMilliseconds(1250));
            TapColor(Assert.Single(Sequence(page)));

            WaitForLevel(2);
        }

        [Fact]
        public void HelpOpensTheTutorialAndCloseOpensTheLeaveGameAlert()
        {
            ColorsGamePage page = StartGame();

            // The tutorial is a page of its own, and closing it returns to the same game page
            // instance. Close, by contrast, asks through the leave alert.
            Screen.Tap("Help");
            Assert.IsType<ColorsTutorialPage>(Screen.VisiblePage);
            Screen.Tap(Localize("CloseTag"));
            Assert.Same(page, Screen.VisiblePage);

            Screen.Tap("Close");
            Assert.Equal(Localize("LeaveGameAlertTitle"), Screen.Alert.Title);
        }
    }
}
