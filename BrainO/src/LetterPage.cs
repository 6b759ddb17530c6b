using System;
using System.Collections.Generic;
using System.Linq;
using Brain_O.Localization;
using BrainO.Extentions;
using BrainO.Helpers;
using BrainO.Pages.MathGameLongPress;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrainO
{
    /// <summary>
    /// The word-search game. The platform turns a finger's path over GridMain into a word and calls
    /// OnWordDetected: a word of the board scores and stays marked, anything else gets its colours
    /// back. Each board has its level's seconds; running out ends the game.
    /// </summary>
    public class LetterPage : ContentPage
    {
        #region Properties

        private LetterGameViewModel ViewModel { get; } = new LetterGameViewModel();

        /// <summary>
        /// This page's own clock, set to the level's seconds by each board.
        /// </summary>
        private Countdown countdown = new Countdown();

        /// <summary>
        /// Cells sit at rows and columns 1..Size, as the renderer expects; row and column 0 are
        /// empty and zero wide.
        /// </summary>
        private Grid GridMain { get; } = new Grid { RowSpacing = 2, ColumnSpacing = 2, HorizontalOptions = LayoutOptions.Center };
        private FlexLayout WordsLayout { get; } = new FlexLayout { Wrap = FlexWrap.Wrap, JustifyContent = FlexJustify.SpaceAround };
        private Label TimerLabel { get; } = new Label();
        private Label LabelPoints { get; } = new Label();

        /// <summary>
        /// Invoked by the platform with the word swiped and, for each swiped cell's label Id, the
        /// colour it had before the platform painted it.
        /// </summary>
        public Action<string, Dictionary<string, Color>> OnWordDetected;

        #endregion

        public LetterPage()
        {
            Layout();
            OnWordDetected = WordDetected;
            countdown.Completed += GameOver;
            NewGame();
        }

        #region Layout

        private void Layout()
        {
            Title = Localizator.Localize("LetterPageTitle");
            BindingContext = ViewModel;
            NavigationPage.SetHasBackButton(this, false);

            // The renderer finds the grid by name, so a C# page needs its own name scope.
            var nameScope = new NameScope();
            ((INameScope)nameScope).RegisterName(nameof(GridMain), GridMain);
            NameScope.SetNameScope(this, nameScope);

            TimerLabel.FontSize = 18;
            TimerLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            TimerLabel.SetBinding(Label.TextProperty, new Binding("RemainTime", converter: new CountdownConverter()));
            TimerLabel.BindingContext = countdown;
            LabelPoints.HorizontalOptions = LayoutOptions.End;
            LabelPoints.FontAttributes = FontAttributes.Bold;

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.FromHex("#D1DAE0"),
                Children = { TimerLabel, LabelPoints }
            };

            Content = new StackLayout
            {
                BackgroundColor = Color.FromHex("#ECF0F2"),
                Spacing = 10,
                Children = { header, WordsLayout, GridMain }
            };
            this.AddCloseGameBarButton();
        }

        /// <summary>
        /// Fills GridMain and the word list from the view model's board and sets the clock to the
        /// level's seconds, without starting it.
        /// </summary>
        private void ShowBoard()
        {
            var level = ViewModel.Level;
            GridMain.Children.Clear();
            GridMain.RowDefinitions.Clear();
            GridMain.ColumnDefinitions.Clear();
            for (int i = 0; i <= level.Size; i++)
            {
                GridMain.RowDefinitions.Add(new RowDefinition { Height = i == 0 ? 0 : level.LabelSize });
                GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = i == 0 ? 0 : level.LabelSize });
            }
            for (int column = 0; column < level.Size; column++)
            {
                for (int row = 0; row < level.Size; row++)
                {
                    var item = ViewModel.LetterItems[column][row];
                    var label = new CustomLabel
                    {
                        Text = item.Letter,
                        FontSize = level.FontSize,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Color.FromHex("575756"),
                        CornerRadius = 8,
                        BorderWidth = 1,
                        BorderColor = Color.FromHex("DBDEE0"),
                        BindingContext = item,
                    };
                    label.SetBinding(BackgroundColorProperty, nameof(LetterItem.BackgroundLetter));
                    GridMain.Children.Add(label, column + 1, row + 1);
                }
            }

            WordsLayout.Children.Clear();
            foreach (var word in ViewModel.Words)
            {
                WordsLayout.Children.Add(new Label { Text = word, FontSize = 16, Margin = new Thickness(5, 0) });
            }

            countdown.totalTime = level.Time;
            countdown.RemainTime = level.Time;
        }

        private void ShowPoints()
        {
            var labelFormattedText = new FormattedString();
            labelFormattedText.Spans.Add(new Span { Text = $"{ViewModel.Points}", ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(25) });
            labelFormattedText.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });
            LabelPoints.FormattedText = labelFormattedText;
        }

        #endregion

        #region Methods

        private void NewGame()
        {
            ViewModel.Start();
            ShowBoard();
            ShowPoints();
        }

        /// <summary>
        /// A found word is struck from the list and its cells keep the renderer's paint; the last
        /// word of a board deals the next one, or ends the game after the last. Anything else gets
        /// its cells' colours back.
        /// </summary>
        private void WordDetected(string word, Dictionary<string, Color> colours)
        {
            if (ViewModel.TryFind(word))
            {
                WordsLayout.Children.OfType<Label>().First(l => l.Text == ViewModel.FoundWords.Last()).TextDecorations = TextDecorations.Strikethrough;
                ShowPoints();
                if (ViewModel.AllFound)
                {
                    if (ViewModel.NextBoard())
                    {
                        ShowBoard();
                        UnPauseGame();
                    }
                    else
                    {
                        GameOver();
                    }
                }
                return;
            }
            foreach (var label in GridMain.Children.OfType<CustomLabel>().Where(l => colours.ContainsKey(l.Id.ToString())))
            {
                ((LetterItem)label.BindingContext).BackgroundLetter = colours[label.Id.ToString()];
            }
        }

        /// <summary>
        /// Unsubscribes first, so a later run of the clock cannot end the game twice;
        /// ResetGameIndicators subscribes again.
        /// </summary>
        private void GameOver()
        {
            countdown.StopUpdating();
            countdown.Completed -= GameOver;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await AdsManager.TryDisplayAd();
                PauseGame();

                using (var scoreHandler = new ScoreHandler(this))
                {
                    await scoreHandler.Dispatch(new ScoreModel
                    {
                        Type = GameType.Letter,
                        Score = ViewModel.Points,
                        Date = DateTime.Now,
                    });
                }
            });
        }

        public void PauseGame()
        {
            countdown.Pause();
        }

        public void UnPauseGame()
        {
            countdown.StartUpdating(countdown.RemainTime, 1);
        }

        /// <summary>
        /// Play again: a new game from level 1 with its clock running.
        /// </summary>
        public void ResetGameIndicators()
        {
            countdown.Completed -= GameOver;
            countdown.Completed += GameOver;
            NewGame();
            UnPauseGame();
        }

        /// <summary>
        /// The clock runs only while the page is shown, so it waits behind the pre-game page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            UnPauseGame();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PauseGame();
        }

        #endregion
    }
}
