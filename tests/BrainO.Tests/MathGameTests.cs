using System;
using System.Linq;
using System.Reflection;
using BrainO.Pages;
using Xunit;

namespace BrainO.Tests
{
    public class MathGameTests : PhoneTest
    {
        private MathGamePage StartGame()
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.Tap(Localize("ButtonMathGame"));
            Screen.Tap(Localize("StartGameButton"));
            return Assert.IsType<MathGamePage>(Screen.VisiblePage);
        }

        private static T Private<T>(object page, string name)
        {
            // Static is included so that static members are found as well as instance ones; a
            // property is tried before a field.
            var flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var property = typeof(MathGamePage).GetProperty(name, flags);
            return (T)(property != null ? property.GetValue(page) : typeof(MathGamePage).GetField(name, flags).GetValue(page));
        }

        private void Choose(MathGamePage page, bool right)
        {
            // The result is formatted the same way as the button texts, so a result of 7.5 matches
            // its button under the current culture.
            var result = string.Format("{0}", Private<double>(page, "Result"));
            // For a right answer, the button equal to the result is chosen. For a wrong one, the
            // first other text that parses as a number is chosen, which skips Close. One is added
            // because taps are one-based.
            Screen.Tap(Screen.Touchables.ToList().FindIndex(text => right ? text == result : text != result && double.TryParse(text, out _)) + 1);
            Screen.Tap(Localize("MathPageChoose"));
        }

        private void AssertClock(string shown, double progress)
        {
            Assert.Contains(shown, Screen.Render());
            // Progress is compared to six decimals as the seconds left over 70, so 60 seconds left
            // gives 60/70.
            Assert.Equal(progress, Private<CustomProgressBar>(Screen.VisiblePage, "ProgressBarPoints").Progress, 6);
        }

        public override void Dispose()
        {
            // The clock is static: a game page left on screen would still hear it after the test.
            (Screen.VisiblePage as MathGamePage)?.SendDisappearing();
            base.Dispose();
        }

        [Fact]
        public void TheMathButtonShowsThePreGamePageWhoseBackGoesHomeAndStartShowsTheGame()
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.Tap(Localize("ButtonMathGame"));

            var preGame = Assert.IsType<PreGamePageXaml>(Screen.VisiblePage);
            Assert.Equal("background_math", ((PreGamePageVM)preGame.BindingContext).BackgroundSource);
            Assert.Contains(Localize("StartGameButton"), Screen.Touchables);
            Assert.Contains(Localize("CloseTag"), Screen.Touchables);
            Assert.Contains(Localize("GameMath"), Screen.Render());
            Screen.Tap(Localize("CloseTag"));
            Assert.IsType<MainPageXaml>(Screen.VisiblePage);
            Assert.Single(App.Navigation.NavigationStack);

            Screen.Tap(Localize("ButtonMathGame"));
            Screen.Tap(Localize("StartGameButton"));
            Assert.IsType<MathGamePage>(Screen.VisiblePage);
            Assert.Equal(2, App.Navigation.NavigationStack.Count);
        }

        [Fact]
        public void EachQuestionShowsFourAnswersOneRightByTheRuleOfItsOperation()
        {
            var page = StartGame();
            for (int deal = 0; deal < 20; deal++)
            {
                var op = Private<object>(page, "OperationType").ToString();
                var a = Private<double>(page, "FirstNumber");
                var b = Private<double>(page, "SecondNumber");
                var result = Private<double>(page, "Result");
                // The question renders as four indented lines: the first number, the operation
                // symbol, the second number and "=".
                Assert.Contains(string.Join(Environment.NewLine, "    " + a, "    " + op, "    " + b, "    ="), Screen.Render());
                // The symbol X stands for multiply. Subtraction never goes below zero, and
                // division comes out whole with a = b × result.
                Assert.Equal(op == "+" ? a + b : op == "-" ? a - b : op == "X" ? a * b : a / b, result);
                Assert.True(op != "-" || result >= 0);
                Assert.True(op != "/" || (result == Math.Floor(result) && a == b * result));
                // Skip(1) passes over Close. The next four touchables are the answers, which must
                // all differ and include the result.
                Assert.Equal(4, Screen.Touchables.Skip(1).Take(4).Distinct().Count());
                Assert.Contains(string.Format("{0}", result), Screen.Touchables.Skip(1).Take(4));
                Choose(page, true);
            }
        }

        [Fact]
        public void AWrongAnswerFadesAndCostsASecondAndARightOneScoresTheRoundPointsAndDealsAgain()
        {
            var page = StartGame();

            // A wrong answer disables and fades its button, takes one second off the clock (1:10
            // becomes 1:09) and scores nothing.
            Choose(page, false);
            Assert.Single(Screen.Touchables, text => text.EndsWith("(disabled)"));
            Assert.Equal(0.3, Private<BtnImgRender>(page, "SelectedAnswer").Opacity);
            Assert.Contains("00 : 01 : 09", Screen.Render());
            Assert.Equal(0, Private<double>(page, "Points"));

            Choose(page, true);
            // The right answer then scores 7.5, moves to round 1 and enables every button again.
            // The clock shows 1:10 once more, since a right answer adds a second.
            Assert.Equal(7.5, Private<double>(page, "Points"));
            Assert.Contains(string.Format("{0} Pts.", 7.5), Screen.Render());
            Assert.Contains("00 : 01 : 10", Screen.Render());
            Assert.Equal(1, Private<int>(page, "Round"));
            Assert.DoesNotContain(Screen.Touchables, text => text.EndsWith("(disabled)"));
            Assert.Equal(10, Private<double>(page, "RoundPoints"));
        }

        [Fact]
        public void ConfirmingNothingOrAWrongAnswerAgainOnlyShowsAToast()
        {
            var page = StartGame();

            // Confirming with nothing chosen shows one toast. Confirming the same wrong answer
            // again shows another toast and costs no further second, so the clock stays at 1:09.
            Screen.Tap(Localize("MathPageChoose"));
            Assert.Equal(Localize("MathChooseOptionAsk"), Phone.Toasts.Shown.Last());

            Choose(page, false);
            Screen.Tap(Localize("MathPageChoose"));
            Assert.Equal(Localize("MathChooseOptionAnother"), Phone.Toasts.Shown.Last());
            Assert.Contains("00 : 01 : 09", Screen.Render());
        }

        [Fact]
        public void TheClockCountsDownOnScreenAndAtZeroEndsTheGameWithItsPoints()
        {
            var page = StartGame();
            // The clock starts full at 70 seconds. One right answer adds a second, so 11 seconds
            // later 70 + 1 − 11 = 60 remain.
            AssertClock("00 : 01 : 10", 1);
            Choose(page, true);

            Phone.Loop.Advance(TimeSpan.FromSeconds(11));
            AssertClock("00 : 01 : 00", 60.0 / 70);
            Assert.Null(Screen.Alert);

            Phone.Loop.Advance(TimeSpan.FromSeconds(60));
            // Reaching zero shows "-- : --", empties the bar and ends the game with the round's 10
            // points.
            AssertClock("-- : --", 0);
            Assert.Equal("BainO", Screen.Alert.Title);
            Assert.Equal(Localize("YouWonText") + " 10 " + Localize("PtsIntGameMathText"), Screen.Alert.Message);
        }

        [Fact]
        public void ClosingTheAchievementPageAfterTheGameDoesNotRestartTheClockBehindTheScore()
        {
            var page = StartGame();
            for (int answer = 0; answer < 10; answer++)
            {
                Choose(page, true);
            }

            // Ten right answers add ten seconds, so 81 seconds passes 70 + 10. After the
            // achievement page is closed, a further 71 seconds must not restart the clock or store
            // a second score.
            Phone.Loop.Advance(TimeSpan.FromSeconds(81));
            Screen.Tap(Localize("CloseTag"));
            Phone.Loop.Advance(TimeSpan.FromSeconds(71));

            Assert.Single(new LocalDBScoreManager().GetScores(Constants.Strings.UserId));
            Assert.Contains("-- : --", Screen.Render());
        }

        [Fact]
        public void SleepPausesTheClockAndWakingResumesIt()
        {
            StartGame();
            Phone.Loop.Advance(TimeSpan.FromSeconds(5));

            // While the app sleeps, 30 seconds do not count and 65 remain. After waking, 5 more
            // seconds leave 60.
            Phone.Quit();
            Phone.Loop.Advance(TimeSpan.FromSeconds(30));
            AssertClock("00 : 01 : 05", 65.0 / 70);

            Phone.Resume();
            Phone.Loop.Advance(TimeSpan.FromSeconds(5));
            AssertClock("00 : 01 : 00", 60.0 / 70);
        }

        [Fact]
        public void CloseAsksFirstAndStayingKeepsPlayingWhileExitingGoesHome()
        {
            StartGame();

            Screen.Tap("Close");
            Assert.Equal(Localize("LeaveGameAlertTitle"), Screen.Alert.Title);
            // Staying keeps the game and its clock running, so one second later it shows 1:09.
            // Exiting goes back home.
            Screen.Answer(Localize("LeaveGameAlertPlay"));
            Phone.Loop.Advance(TimeSpan.FromSeconds(1));
            Assert.IsType<MathGamePage>(Screen.VisiblePage);
            Assert.Contains("00 : 01 : 09", Screen.Render());

            Screen.Tap("Close");
            Screen.Answer(Localize("LeaveGameAlertExit"));
            Assert.IsType<MainPageXaml>(Screen.VisiblePage);
        }
    }
}
