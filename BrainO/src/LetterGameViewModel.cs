using System.Collections.Generic;
using System.Linq;
using BrainO.Core;
using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// One cell of the word-search grid: its letter and the colour drawn behind it.
    /// </summary>
    public class LetterItem : BaseViewModel
    {
        private Color backgroundLetter = Color.White;

        public string Letter { get; set; }

        public Color BackgroundLetter
        {
            get { return backgroundLetter; }
            set
            {
                backgroundLetter = value;
                OnPropertyChanged(nameof(BackgroundLetter));
            }
        }
    }

    /// <summary>
    /// Runs the word search: deals each level's boards from Sopa, checks the swiped words and
    /// keeps the points.
    /// </summary>
    public class LetterGameViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// The levels in play order; a level's number is also the index of the one after it.
        /// </summary>
        public static readonly LetterGameLevel[] Levels =
        {
            new LetterGameLevel { Level = 1, Size = 6, Words = 3, Repetition = 2, Time = 60, Score = 10, LabelSize = 50, FontSize = 24 },
            new LetterGameLevel { Level = 2, Size = 8, Words = 4, Repetition = 2, Time = 90, Score = 20, LabelSize = 40, FontSize = 20 },
            new LetterGameLevel { Level = 3, Size = 10, Words = 5, Repetition = 2, Time = 120, Score = 30, LabelSize = 32, FontSize = 16 },
        };

        public LetterGameLevel Level { get; private set; }

        /// <summary>
        /// Zero-based number of the current board within its level.
        /// </summary>
        public int Repetition { get; private set; }

        public Sopa Sopa { get; private set; }

        /// <summary>
        /// The board's cells, indexed by column and then row, both zero based.
        /// </summary>
        public List<List<LetterItem>> LetterItems { get; private set; }

        public List<string> Words { get; private set; }

        public List<string> FoundWords { get; } = new List<string>();

        public double Points { get; private set; }

        public bool AllFound => FoundWords.Count == Words.Count;

        #endregion

        #region Methods

        /// <summary>
        /// Starts over from the first board of level 1 with no points.
        /// </summary>
        public void Start()
        {
            Points = 0;
            Level = Levels[0];
            Repetition = 0;
            Deal();
        }

        /// <summary>
        /// Deals the next board of this level, or the first of the next level; false when the last
        /// board of the last level is done.
        /// </summary>
        public bool NextBoard()
        {
            if (++Repetition == Level.Repetition)
            {
                if (Level.Level == Levels.Length)
                {
                    return false;
                }
                Level = Levels[Level.Level];
                Repetition = 0;
            }
            Deal();
            return true;
        }

        /// <summary>
        /// A word of the board not yet found, read from either end, is marked found and scores.
        /// </summary>
        public bool TryFind(string word)
        {
            var reversed = new string(word.Reverse().ToArray());
            var found = Words.FirstOrDefault(w => (w == word || w == reversed) && !FoundWords.Contains(w));
            if (found == null)
            {
                return false;
            }
            FoundWords.Add(found);
            Points += Level.Score;
            return true;
        }

        private void Deal()
        {
            Sopa = new Sopa(Level);
            Sopa.generarTablero(Repetition);
            var tablero = Sopa.getTablero();
            LetterItems = Enumerable.Range(0, Level.Size)
                .Select(column => Enumerable.Range(0, Level.Size)
                    .Select(row => new LetterItem { Letter = tablero[row, column].ToString() }).ToList())
                .ToList();
            Words = Sopa.palabrasValidas.Select(p => p.getPalabra()).ToList();
            FoundWords.Clear();
        }

        #endregion
    }
}
