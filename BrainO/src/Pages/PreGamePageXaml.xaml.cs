using Brain_O.Localization;
using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// The page between the home page and a game: the game's background and name, Start, Back
    /// and the leaderboard button of PreGamePageVM.
    /// </summary>
    public partial class PreGamePageXaml : ContentPage
    {
        public PreGamePageXaml(GameType game)
        {
            InitializeComponent();
            RecordsButton.Text = Localizator.Localize("StatsPageScoresbtn");
            BackButton.Text = Localizator.Localize("CloseTag");
            BindingContext = new PreGamePageVM(game);
        }
    }
}
