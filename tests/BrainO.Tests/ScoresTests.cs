/*
 * Checks what happens when a game ends and what the stored scores feed: the result alert, the ad,
 * achievements, sharing, the profile, the history, the scores page and the game service. Dispatch
 * ends a game by running ScoreHandler on the phone's loop. AddScore seeds scores straight into the
 * stores, so a page can be checked without playing. Printed captures console output, where the ad
 * and leaderboard lines appear. Tests that set Offline rely on Dispose to clear it.
 */
using System;
using System.IO;
using System.Linq;
using BrainO.Constants;
using BrainO.Pages;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xamarinos.GameCenter.Forms;
using Xunit;

namespace BrainO.Tests
{
    /// <summary>
    /// The end of a game (the ad, the stored score, the result) and what rests on the stored
    /// scores: achievements, sharing, the score history, the profile, the scores page and the game
    /// service.
    /// </summary>
    public class ScoresTests : PhoneTest
    {
        /// <summary>
        /// Connectivity that always reports no connection; tests assign it to
        /// CrossConnectivity.Current to take the offline branches.
        /// </summary>
        private class Offline : IConnectivity
        {
            public bool IsConnected
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Ends a game on the visible page as the game pages do.
        /// </summary>
        private void Dispatch(GameType game, double score)
        {
            // Reading the page here fixes the handler's page to the one visible at the call, not
            // whatever is visible when the posted action runs.
            var page = Screen.VisiblePage;
            Phone.Loop.Post(async () => await new ScoreHandler(page).Dispatch(new ScoreModel { Type = game, Score = score, Date = DateTime.Now }));
            // RunUntilIdle lets the awaited dispatch finish, so the alert or achievement page it
            // shows is on screen when this returns.
            Phone.Loop.RunUntilIdle();
        }

        /// <summary>
        /// Stores a score as ScoreHandler does: locally, and on the game service when signed in.
        /// </summary>
        private static void AddScore(GameType game, double score, DateTime date)
        {
            var model = new ScoreModel { Type = game, Score = score, Date = date };
            new LocalDBScoreManager().AddScore(Strings.UserId, model);
            // The game service copy is written only while signed in there, which holds after a
            // guest sign-in in these tests.
            if (CrossGameCenterManager.Current.IsGameCenterLoggedIn)
            {
                new GameCenterScoreManager().AddScore(Strings.UserId, model);
            }
        }

        private void ShowFromMenu(string key)
        {
            Screen.OpenMenu();
            Screen.Tap(Localize(key));
        }

        private string Printed(Action action)
        {
            // The previous writer is put back in finally, so output after the action, or after an
            // exception, is not swallowed.
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>
        /// Shows another page over the visible one and goes back to it.
        /// </summary>
        private void CoverAndUncover()
        {
            // A blank page is pushed and then popped, so the page under it appears a second time;
            // tests use this to check that a page still works after reappearing.
            Phone.Loop.Post(async () => await App.Navigation.PushAsync(new ContentPage()));
            Phone.Loop.RunUntilIdle();
            Screen.Back();
        }

        public override void Dispose()
        {
            // Clears any Offline a test set, so it does not carry into the next test; the base
            // then restores HOME and deletes the folder.
            CrossConnectivity.Current = null;
            base.Dispose();
        }

        [Fact]
        public void TheEndOfAGameStoresTheScoreAndOffersPlayAgainOrExit()
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.Tap(Localize("ButtonMathGame"));
            Screen.Tap(Localize("StartGameButton"));

            // Advancing 71 seconds ends the math game with no answers given, so the result reports
            // 0, and this first end shows the interstitial ad.
            Assert.Contains("[ad] interstitial shown", Printed(() => Phone.Loop.Advance(TimeSpan.FromSeconds(71))));
            Assert.False(Phone.Hud.IsShowing);
            Assert.StartsWith(Localize("YouWonText") + " 0 ", Screen.Alert.Message);
            Assert.Single(new LocalDBScoreManager().GetScores(Strings.UserId), score => score.Type == GameType.Math);
            Screen.Answer(Localize("PlayAgain"));
            Assert.IsType<MathGamePage>(Screen.VisiblePage);

            // The second end in the same session shows no ad.
            Assert.DoesNotContain("[ad]", Printed(() => Phone.Loop.Advance(TimeSpan.FromSeconds(71))));
            Screen.Answer(Localize("LeaveGameAlertExit"));
            Assert.IsType<MainPageXaml>(Screen.VisiblePage);
            Assert.Equal(2, new LocalDBScoreManager().GetScores(Strings.UserId).Count);
        }

        [Fact]
        public void AFirstScoreOfAHundredShowsTheAchievementPageOnceThenTheResult()
        {
            Screen.Tap(Localize("SkipLogin"));

            // A first score of 100 brings up the achievement page and no alert yet; the result
            // alert follows only the close.
            Dispatch(GameType.Colors, 100);
            Assert.IsType<AchievementPage>(Screen.VisiblePage);
            Assert.Null(Screen.Alert);
            Screen.Tap(Localize("CloseTag"));
            Assert.Contains(" 100 " + Localize("PtsIntGameColorsText"), Screen.Alert.Message);
            Screen.Answer(Localize("PlayAgain"));

            // A later 120 shows no achievement page, only the alert, on the home page it was
            // dispatched from.
            Dispatch(GameType.Colors, 120);
            Assert.IsType<MainPageXaml>(Screen.VisiblePage);
            Assert.Contains(" 120 ", Screen.Alert.Message);
        }

        [Fact]
        public void SharingAnAchievementAsksThenPostsAndOfflineOnlyToasts()
        {
            Screen.Tap(Localize("SkipLogin"));
            Dispatch(GameType.Math, 100);

            Screen.Tap(Localize("AchivementShareFacebook_Btn"));
            Assert.Equal(Localize("AchievementShareFacebookQuestion"), Screen.Alert.Title);
            Screen.Answer(Localize("AchivementShareFacebook_Btn"));
            Assert.Contains(Localize("AchievementPostShareInFace"), Assert.Single(Phone.Facebook.Posts));

            CrossConnectivity.Current = new Offline();
            // Offline, the tap shows the no-connection toast instead of the question, and no
            // second post is made.
            Screen.Tap(Localize("AchivementShareFacebook_Btn"));
            Assert.Null(Screen.Alert);
            Assert.Equal(Localize("MsjAlertTagWifi"), Phone.Toasts.Shown.Last());
            Assert.Single(Phone.Facebook.Posts);
        }

        [Fact]
        public void TheProfileShowsTheBestScorePerGameAndSharesTheirTotal()
        {
            Screen.Tap(Localize("Login_Facebook_Btn"));
            ShowFromMenu("FlyList_Home");
            Screen.OpenMenu();
            // A Facebook player's menu entry is the account name, here the OS user name, and it
            // opens the profile.
            Screen.Tap(Environment.UserName);
            Screen.Tap(Localize("ProfilePageShareFacebtn"));
            Assert.Equal(Localize("AlertNoDataToShare"), Phone.Toasts.Shown.Last());

            AddScore(GameType.Math, 80, DateTime.Now);
            AddScore(GameType.Math, 120, DateTime.Now);
            AddScore(GameType.Memory, 45, DateTime.Now);
            ShowFromMenu("FlyList_Home");
            Screen.OpenMenu();
            Screen.Tap(Environment.UserName);
            var shown = Screen.Render();
            // Math shows its best score, 120. The total adds the best of each game, 120 + 45 =
            // 165, not the sum of all three scores, 245.
            Assert.Contains(Localize("ProfilePageMathLbl") + Environment.NewLine + "    120 Pts.", shown);
            Assert.Contains(Localize("ProfilePageScoreTotalLbl") + Environment.NewLine + "    165 Pts.", shown);

            CoverAndUncover();
            Screen.Tap(Localize("ProfilePageShareFacebtn"));
            Screen.Answer(Localize("AchivementShareFacebook_Btn"));
            Assert.Equal(Localize("ProfileCurrentScore") + " 165", Assert.Single(Phone.Facebook.Posts));
        }

        [Fact]
        public void TheScoreHistoryGroupsByDayFiltersByDateAndSharesARow()
        {
            Screen.Tap(Localize("SkipLogin"));
            // Scores at 9:00 yesterday and at 10:00 and 21:00 today, so the history needs two day
            // headers.
            AddScore(GameType.Letter, 40, DateTime.Today.AddDays(-1).AddHours(9));
            AddScore(GameType.Math, 30, DateTime.Today.AddHours(10));
            AddScore(GameType.Math, 120, DateTime.Today.AddHours(21));
            ShowFromMenu("FlyList_Score_History");

            var shown = Screen.Render();
            var yesterday = shown.IndexOf(DateTime.Today.AddDays(-1).ToShortDateString());
            var today = shown.IndexOf(DateTime.Today.ToShortDateString() + " ");
            // Order checks: yesterday's header comes first, the letter row sits under it, and
            // today's header and then the math 120 row come after.
            Assert.True(yesterday >= 0 && today > shown.IndexOf(Localize("GameLetter") + " 40 Pts."), shown);
            Assert.True(shown.IndexOf(Localize("GameMath") + " 120 Pts.") > today, shown);

            // The DatePicker is found once; its Date is then set through the loop, where the
            // page's code runs.
            var calendar = Screen.VisiblePage.Descendants().OfType<DatePicker>().Single();
            CoverAndUncover();
            Phone.Loop.Post(() => calendar.Date = DateTime.Today.AddDays(-5));
            Phone.Loop.RunUntilIdle();
            // Five days back has no scores: the list shows only a "(row)" entry, and tapping it
            // asks nothing.
            Assert.Contains(DateTime.Today.AddDays(-5).ToShortDateString(), Screen.Render());
            Assert.Contains("(row)", Screen.Render());
            Screen.Tap("(row)");
            Assert.Null(Screen.Alert);

            Phone.Loop.Post(() => calendar.Date = DateTime.Today.AddDays(-1));
            Phone.Loop.RunUntilIdle();
            // Yesterday shows only the letter score, with today's math rows gone, and tapping the
            // letter row asks to share it.
            Assert.DoesNotContain(Localize("GameMath") + " 30 Pts.", Screen.Render());
            Screen.Tap(Localize("GameLetter") + " 40 Pts.");
            Assert.Equal(Localize("ItemScoreShareFB"), Screen.Alert.Title);
            Screen.Answer(Localize("AchivementShareFacebook_Btn"));
            Assert.Contains("40  " + Localize("PointsInSoupGame"), Assert.Single(Phone.Facebook.Posts));
        }

        [Fact]
        public void TheScoresPageShowsTheBestOfEachGameFromTheMenuAndFromTheHistory()
        {
            Screen.Tap(Localize("SkipLogin"));
            AddScore(GameType.Colors, 60, DateTime.Now);
            AddScore(GameType.Colors, 90, DateTime.Now);

            ShowFromMenu("FlyList_Scores");
            Assert.IsType<ScoresPageXaml>(Screen.VisiblePage);
            // Of the two Colors scores added, the scores page lists the best one, 90.
            Assert.Contains(Localize("GameColors") + Environment.NewLine + "    90 Pts.", Screen.Render());

            ShowFromMenu("FlyList_Score_History");
            Screen.Tap(Localize("StatsPageScoresbtn"));
            Assert.IsType<ScoresPageXaml>(Screen.VisiblePage);
        }

        [Fact]
        public void TheGameServiceConnectsFromTheProfileAndGetsScoresAndShowsLeaderboards()
        {
            Screen.Tap(Localize("SkipLogin"));
            // A guest is signed in to the game service, so ScoreHandler reports scores there too.
            Assert.True(CrossGameCenterManager.Current.IsGameCenterLoggedIn);

            Dispatch(GameType.Math, 100);
            Screen.Tap(Localize("CloseTag"));
            Screen.Answer(Localize("PlayAgain"));
            // Once the achievement page is closed and play again is chosen, the service holds 100
            // on the math leaderboard and the MathGladiator achievement.
            Assert.Equal(new long[] { 100 }, CrossGameCenterManager.Current.GetScores(GameStrings.MathLeaderboardId));
            Assert.Contains(AchievementType.MathGladiator.ToString(), CrossGameCenterManager.Current.Achievements);

            App.SoundButtons = false;
            Screen.Tap(Localize("ButtonMathGame"));
            // Leaderboards show up as printed "[leaderboard]" lines that name the leaderboard id.
            Assert.Contains("[leaderboard] " + GameStrings.MathLeaderboardId, Printed(() => Screen.Tap(Localize("StatsPageScoresbtn"))));
            Screen.Tap(Localize("CloseTag"));
            ShowFromMenu("FlyList_Score_History");
            Assert.Contains("[leaderboard] " + GameStrings.ColorsLeaderboardId, Printed(() => Screen.Tap(Localize("StatsPageColorsBtn"))));

            Screen.OpenMenu();
            // "Brain-O" is the guest's menu entry; it opens the profile with the game service
            // buttons.
            Screen.Tap("Brain-O");
            Screen.Tap(Localize("ProfileDisconnectGameCenterBtn"));
            Screen.Answer(Localize("AlertAccept"));
            Assert.False(CrossGameCenterManager.Current.IsGameCenterLoggedIn);

            Screen.Tap(Localize("ProfileConnectGameCenterBtn"));
            // The connection drops after the connect tap but before the answer, so the
            // confirmation leads to the no-connect toast and the connect button stays.
            CrossConnectivity.Current = new Offline();
            Screen.Answer(Localize("AlertAccept"));
            Assert.Equal(Localize("AlertGameCenterNoConnect"), Phone.Toasts.Shown.Last());
            Assert.Contains(Localize("ProfileConnectGameCenterBtn"), Screen.Render());
        }
    }
}
