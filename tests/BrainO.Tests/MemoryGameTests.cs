/*
 * Plays the memory game on the screen as a guest and checks the board, the scoring and the end of
 * a game. StartMemory walks from the login page to a started game and returns the page. Hidden
 * reads which picture each card holds, and Faces reads what each card shows now. Tests pick
 * matching or unmatched cards by comparing Hidden entries, tap them through TapCard, and advance
 * the phone's loop two seconds so that a miss turns back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrainO.Pages;
using Xamarin.Forms;
using Xunit;

namespace BrainO.Tests
{
    public class MemoryGameTests : PhoneTest
    {
        /// <summary>
        /// The face that Faces reports for a card that is down; a new board has twelve of them.
        /// </summary>
        private const string Back = "frame_whois";

        /// <summary>
        /// Home → Memory → pre-game → Start, as a guest.
        /// </summary>
        private MemoryGamePage StartMemory()
        {
            Screen.Tap(Localize("SkipLogin"));
            Screen.Tap(Localize("ButtonMemoryGame").Trim());
            Screen.Tap(Localize("StartGameButton"));
            return Assert.IsType<MemoryGamePage>(Screen.VisiblePage);
        }

        /// <summary>
        /// The picture each card hides (its image's ClassId), in screen order.
        /// </summary>
        private static List<string> Hidden(MemoryGamePage page)
        {
            return page.Descendants().OfType<Image>().Select(card => card.ClassId).ToList();
        }

        /// <summary>
        /// What each card shows, in screen order (touchable 1 is Close).
        /// </summary>
        private List<string> Faces()
        {
            // Skip(1) drops Close, so index i here is card i, the same index that Hidden and
            // TapCard use.
            return Screen.Touchables.Skip(1).ToList();
        }

        private void TapCard(int card)
        {
            // Touchables are numbered from 1 and number 1 is Close, so card 0 is touchable 2 and
            // card 11 is touchable 13.
            Screen.Tap(card + 2);
        }

        private string Points()
        {
            // Single throws unless exactly one rendered line ends with " Pts.", so the score must
            // be the only such line.
            return Screen.Render().Split('\n').Select(line => line.Trim()).Single(line => line.EndsWith(" Pts."));
        }

        [Fact]
        public void StartShowsTwelveFaceDownCards()
        {
            StartMemory();

            Assert.Equal(Localize("GameMemory"), Screen.VisiblePage.Title);
            Assert.Equal(Enumerable.Repeat(Back, 12), Faces());
            Assert.Equal("0 Pts.", Points());
        }

        [Fact]
        public void AMatchingPairStaysUpAndScores20AndAMissTurnsBackAndCosts5()
        {
            List<string> hidden = Hidden(StartMemory());
            // pair is the other card with card 0's picture. a is the first card with a different
            // picture, and b is the first card whose picture differs from both, so a and b never
            // match each other or card 0.
            int pair = hidden.LastIndexOf(hidden[0]);
            int a = hidden.FindIndex(name => name != hidden[0]);
            int b = hidden.FindIndex(name => name != hidden[0] && name != hidden[a]);

            TapCard(a);
            TapCard(b);
            // A miss with no points leaves the score at 0, not -5.
            Assert.Equal("0 Pts.", Points());
            Phone.Loop.Advance(TimeSpan.FromSeconds(2));
            Assert.Equal(Enumerable.Repeat(Back, 12), Faces());

            TapCard(0);
            TapCard(pair);
            Assert.Equal("20 Pts.", Points());

            TapCard(a);
            TapCard(b);
            Assert.Equal(hidden[b], Faces()[b]);
            // The miss after the match costs 5: 20 - 5 = 15, and b stays face up until the loop
            // advances.
            Assert.Equal("15 Pts.", Points());
            Phone.Loop.Advance(TimeSpan.FromSeconds(2));
            List<string> faces = Faces();
            // Only the matched pair stays up: 12 - 2 = 10 cards face down.
            Assert.Equal(10, faces.Count(face => face == Back));
            Assert.Equal(hidden[0], faces[0]);
            Assert.Equal(hidden[0], faces[pair]);
        }

        [Fact]
        public void TappingACardThatIsUpOrAThirdCardDoesNothing()
        {
            List<string> hidden = Hidden(StartMemory());
            int a = hidden.FindIndex(name => name != hidden[0]);
            int b = hidden.FindIndex(name => name != hidden[0] && name != hidden[a]);

            // The second tap on card 0 is ignored, a makes a miss with card 0, and b, a third
            // card, is ignored. Two cards are up and the score stays 0.
            TapCard(0);
            TapCard(0);
            TapCard(a);
            TapCard(b);

            List<string> faces = Faces();
            Assert.Equal(10, faces.Count(face => face == Back));
            Assert.Equal(Back, faces[b]);
            Assert.Equal("0 Pts.", Points());
            Phone.Loop.Advance(TimeSpan.FromSeconds(2));
            Assert.Equal(Enumerable.Repeat(Back, 12), Faces());
        }

        [Fact]
        public void FindingAllPairsEndsTheGameThroughScoreHandlerAndPlayAgainDealsANewBoard()
        {
            MemoryGamePage page = StartMemory();
            List<string> hidden = Hidden(page);

            // Each of the six pictures is tapped at its first and last card, making six matches: 6
            // × 20 = 120.
            foreach (string picture in hidden.Distinct())
            {
                TapCard(hidden.IndexOf(picture));
                TapCard(hidden.LastIndexOf(picture));
            }

            // Reaching 120 brings up the achievement page first; the result alert comes only after
            // it is closed.
            Assert.IsType<AchievementPage>(Screen.VisiblePage);
            Screen.Tap(Localize("CloseTag"));
            Assert.Equal("Max Points: 120", Screen.Alert.Message);
            IScoreManager scores = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).Single(manager => manager.GetScoreManagerType() == ScoreManagerType.LocalDB);
            Assert.Equal(120, scores.GetScores(Constants.Strings.UserId).Single(score => score.Type == GameType.Memory).Score);
            Screen.Answer(Localize("PlayAgain"));
            // Play again deals on the same page instance.
            Assert.Same(page, Screen.VisiblePage);
            Assert.Equal(Enumerable.Repeat(Back, 12), Faces());
            Assert.Equal("0 Pts.", Points());
        }
    }
}
