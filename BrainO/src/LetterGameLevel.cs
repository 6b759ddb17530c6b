/*
 * Plain settings for one level of the letter game. Sopa reads Size, Words and Level from it to
 * build its grid.
 */
namespace BrainO
{
    public class LetterGameLevel
    {
        public int Level { get; set; }
        public int Repetition { get; set; }
        public int Score { get; set; }

        public int Words { get; set; }
        public int Size { get; set; }
        public int LabelSize { get; set; }

        public int FontSize { get; set; }
        public double Time { get; set; }
    }
}
