/*
 * Each time the page appears, it shows the highest saved score of each of the four games from the
 * local store, or "0 Pts." for a game that has none.
 */
using System.Linq;
using Brain_O.Localization;
using BrainO.Constants;
using Xamarin.Forms;

namespace BrainO.Pages
{
    /// <summary>
    /// The player's best score in each game, from the local database.
    /// </summary>
    public partial class ScoresPageXaml : ContentPage
    {
        public ScoresPageXaml()
        {
            InitializeComponent();
            Title = Localizator.Localize("FlyList_Scores");
            MathLabel.Text = Localizator.Localize("GameMath");
            ColorsLabel.Text = Localizator.Localize("GameColors");
            LetterLabel.Text = Localizator.Localize("GameLetter");
            MemoryLabel.Text = Localizator.Localize("GameMemory");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Of all the registered score managers, the first that reports LocalDB is used, and
            // First throws if none does.
            var scores = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance)
                .First(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB)
                .GetScores(Strings.UserId);
            MathScore.Text = Best(scores, GameType.Math);
            ColorsScore.Text = Best(scores, GameType.Colors);
            LetterScore.Text = Best(scores, GameType.Letter);
            MemoryScore.Text = Best(scores, GameType.Memory);
        }

        private static string Best(System.Collections.Generic.List<ScoreModel> scores, GameType game)
        {
            // DefaultIfEmpty(0) lets Max run for a game with no rows, so scores 30 and 55 give "55
            // Pts." and no scores give "0 Pts.".
            return scores.Where(x => x.Type == game).Select(x => x.Score).DefaultIfEmpty(0).Max() + " Pts.";
        }
    }
}
