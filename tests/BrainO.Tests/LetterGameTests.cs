using System;
using Xamarin.Forms;
using Xunit;

namespace BrainO.Tests
{
    public class LetterGameTests : PhoneTest
    {
        /// <summary>
        /// Row and column steps of each Orientacion code.
        /// </summary>
        private static readonly int[] RowStep = { 0, 1, 1, 1, 0, -1, -1, -1 };
        /// <summary>
        /// Both arrays are indexed by a word's orientation code, 0 to 7. Code 3 moves one row and
        /// one column per letter, so a four-letter word at row 2, column 5 ends at row 5, column 8.
        /// </summary>
        private static readonly int[] ColumnStep = { 1, 0, -1, 1, -1, 0, -1, 1 };

        private LetterGameViewModel Game
        {
            get { return (LetterGameViewModel)Screen.VisiblePage.BindingContext; }
        }

        /// <summary>
        /// Home → Letter → pre-game → Start, as a guest.
        /// </summary>
        private void StartGame()
        {
            Screen.Tap(Localize("SkipLogin"));
            // Runs the work queued by skipping login before the Letter button is tapped.
            Phone.Loop.RunUntilIdle();
            Screen.Tap(Localize("ButtonLetterGame").Trim());
            Screen.Tap(Localize("StartGameButton"));
            Assert.IsType<LetterPage>(Screen.VisiblePage);
        }

        /// <summary>
        /// Drags over a hidden word, from its end back to its start when reversed.
        /// </summary>
        private void Swipe(Palabra word, bool reversed = false)
        {
            int o = word.getOrientacion();
            int last = word.longitud() - 1;
            // The last cell is the start plus (length − 1) steps; a word of length 1 ends where it
            // starts.
            int endRow = word.getLinea() + (last * RowStep[o]);
            int endColumn = word.getCol() + (last * ColumnStep[o]);
            if (reversed)
            {
                Screen.Drag(endRow, endColumn, word.getLinea(), word.getCol());
            }
            else
            {
                Screen.Drag(word.getLinea(), word.getCol(), endRow, endColumn);
            }
        }

        [Fact]
        public void StartShowsALevelOneBoardWithItsWordsHidden()
        {
            StartGame();

            Assert.Equal(1, Game.Level.Level);
            Assert.Equal(Game.Level.Words, Game.Sopa.palabrasValidas.Count);
            var screen = Screen.Render();
            foreach (var word in Game.Sopa.palabrasValidas)
            {
                Assert.Contains(word.getPalabra(), screen);
                for (int i = 0; i < word.longitud(); i++)
                {
                    // LetterItems is indexed column first and then row, the reverse of Drag's
                    // row-then-column order.
                    var cell = Game.LetterItems[word.getCol() + (i * ColumnStep[word.getOrientacion()])][word.getLinea() + (i * RowStep[word.getOrientacion()])];
                    Assert.Equal(word.getPalabra()[i].ToString(), cell.Letter);
                }
            }
            Assert.Contains("0 Pts.", screen);
        }

        [Fact]
        public void DraggingOverAWordMarksItAndOverOtherLettersRestoresThem()
        {
            StartGame();
            var white = Game.LetterItems[0][0].BackgroundLetter;

            // No word is two letters long.
            Screen.Drag(0, 0, 0, 1);
            // Two cells that form no word keep their starting background, and nothing is scored.
            Assert.Equal(white, Game.LetterItems[0][0].BackgroundLetter);
            Assert.Equal(white, Game.LetterItems[1][0].BackgroundLetter);
            Assert.Equal(0, Game.Points);

            var word = Game.Sopa.palabrasValidas[0];
            // A word dragged backwards still counts. It scores 10 and colours its first cell.
            Swipe(word, true);
            Assert.Equal(new[] { word.getPalabra() }, Game.FoundWords);
            Assert.Equal(Color.FromHex("#FF4500"), Game.LetterItems[word.getCol()][word.getLinea()].BackgroundLetter);
            Assert.Contains("10 Pts.", Screen.Render());
        }

        [Fact]
        public void FindingEveryWordDealsTheNextBoardAndTimeOutEndsTheGame()
        {
            StartGame();
            var board = Game.Sopa;

            foreach (var word in board.palabrasValidas)
            {
                Swipe(word);
            }
            // Finding every word deals a new board, counts one repetition and clears the found
            // words.
            Assert.NotSame(board, Game.Sopa);
            Assert.Equal(1, Game.Repetition);
            Assert.Empty(Game.FoundWords);

            // Running one second past the level time ends the game, and the alert reports 30
            // points after the first board.
            Phone.Loop.Advance(TimeSpan.FromSeconds(Game.Level.Time + 1));
            Assert.Equal("BainO", Screen.Alert.Title);
            Assert.Equal(Localize("YouWonText") + " 30 " + Localize("PtsIntGameLetterText"), Screen.Alert.Message);
        }

        [Fact]
        public void ClosePausesTheClockWhileTheAlertIsOpenAndStayingResumesIt()
        {
            StartGame();
            Phone.Loop.Advance(TimeSpan.FromSeconds(5));
            // The game starts at one minute here, so after 5 seconds the clock shows 55. The 20
            // seconds while the leave alert is open do not count, and 5 seconds after staying it
            // shows 50.
            Assert.Contains("00 : 00 : 55", Screen.Render());

            Screen.Tap("Close");
            Assert.Equal(Localize("LeaveGameAlertTitle"), Screen.Alert.Title);
            Phone.Loop.Advance(TimeSpan.FromSeconds(20));
            Assert.Contains("00 : 00 : 55", Screen.Render());

            Screen.Answer(Localize("LeaveGameAlertPlay"));
            Phone.Loop.Advance(TimeSpan.FromSeconds(5));
            Assert.Contains("00 : 00 : 50", Screen.Render());
        }
    }
}
