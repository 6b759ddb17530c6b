/*
 * A list cell that shows a game icon, a localized game name and a score. Its layout is sized from
 * App.ScreenHeight when the cell is built. On appearing, the cell reads a StatsVM binding context,
 * maps the game name to a localization key and an icon name, and formats the score using a font
 * size looked up per platform.
 */
using Xamarin.Forms;
using Brain_O.Localization;
using BrainO.Core;

namespace BrainO.Views
{
    public class StatsCell : ViewCell
    {
        Label GameNameLabel { get; set; } = new Label();

        Label ScoreLabel { get; set; } = new Label();

        Image ImageGame { get; set; } = new Image();

        public StatsCell()
        {
            // Sizes are percentages of the screen height. For example, a height of 800 gives a row
            // of 56 and a 40 by 40 icon.
            Height = (7 * App.ScreenHeight) / 100;

            ImageGame.Aspect = Aspect.AspectFit;
            ImageGame.HeightRequest = (5 * App.ScreenHeight) / 100;
            ImageGame.WidthRequest = (5 * App.ScreenHeight) / 100;
            ImageGame.HorizontalOptions = LayoutOptions.Start;
            ImageGame.VerticalOptions = LayoutOptions.CenterAndExpand;

            GameNameLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            GameNameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            GameNameLabel.HorizontalTextAlignment = TextAlignment.Center;
            GameNameLabel.VerticalTextAlignment = TextAlignment.Center;

            ScoreLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            ScoreLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            ScoreLabel.HorizontalTextAlignment = TextAlignment.Center;
            ScoreLabel.VerticalTextAlignment = TextAlignment.Center;
            // The same rounded font is used on iOS and Android; WinPhone gets null and keeps the
            // default font.
            ScoreLabel.FontFamily = Device.OnPlatform<string>( iOS:"Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);

            View = new StackLayout
            {
                BackgroundColor = Color.White,
                
                Padding = new Thickness(10, 0),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                 ImageGame,
                 GameNameLabel,
                 ScoreLabel
                }
            };
        }

        /// <summary>
        /// Being async void, the game name is set at once, while the score and icon are set only
        /// after the font size lookup completes.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // If the binding context is not a StatsVM, the cell is left unchanged.
            var ViewModel = BindingContext as StatsVM;
            if (ViewModel != null)
            {
                // A game name not in this chain leaves GameNameLabel's text as it was.
                if (ViewModel.GameName.Equals("WhoIs"))
                {
                    GameNameLabel.Text = Localizator.Localize("GameWhoIs");
                }
                else if (ViewModel.GameName.Equals("Math"))
                {
                    GameNameLabel.Text = Localizator.Localize("GameMath");
                }
                else if (ViewModel.GameName.Equals("Colors"))
                {
                    GameNameLabel.Text = Localizator.Localize("GameColors");
                }
                else if (ViewModel.GameName.Equals("Memory"))
                {
                    GameNameLabel.Text = Localizator.Localize("GameMemory");
                }
                else if (ViewModel.GameName.Equals("Letter"))
                {
					GameNameLabel.Text = Localizator.Localize("GameLetter");
                }
                // The platform service is asked for a font size keyed by this class's name.
                var fontSize = await Xamarin.Forms.DependencyService.Get<IHelperPlataform>().GetFontSize(nameof(StatsCell));
                // An empty game name clears the score. Otherwise, for example, a score of 120 with
                // font size 14 shows "120" in bold at size 19, followed by " Pts. " at size 14.
                if (!ViewModel.GameName.Equals(""))
                {
                    FormattedString formatSpan = new FormattedString();
                    formatSpan.Spans.Add(new Span { Text = ViewModel.Score.ToString(), ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = fontSize + 5 });
                    formatSpan.Spans.Add(new Span { Text = " Pts. ", ForegroundColor = Color.Black, FontSize = fontSize });
                    ScoreLabel.FormattedText = formatSpan;
                }
                else
                {
                    ScoreLabel.FormattedText = null;
                }
                // The icon numbers do not follow the name order above: Colors is 1, Letter 2,
                // Memory 3 and Math 4. WhoIs and any other name get an empty source.
                if (ViewModel.GameName.Equals("Colors"))
                {
                    ImageGame.Source = "icon_gray_1";
                }
                else if (ViewModel.GameName.Equals("Math"))
                {
					ImageGame.Source = "icon_gray_4";
                }
                else if (ViewModel.GameName.Equals("Memory"))
                {
					ImageGame.Source = "icon_gray_3";
                }
                else if (ViewModel.GameName.Equals("Letter"))
                {
					ImageGame.Source = "icon_gray_2";
                }
                else
                {
                    ImageGame.Source = "";
                }
            }
        }
    }
}
