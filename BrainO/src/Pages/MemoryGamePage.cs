using Brain_O.Localization;
using BrainO.Extentions;
using BrainO.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;

namespace BrainO.Pages
{
    /// <summary>
    /// Pairs game: twelve face-down cards in 4 rows of 3 hide six of the Images game's pictures,
    /// two of each. Two cards turned up with the same picture stay up and add 20 points; two
    /// different ones turn back after a short pause and take 5 points, never going below 0. The
    /// game ends when every card is up.
    /// </summary>
    public class MemoryGamePage : ContentPage
    {
        #region Properties

        /// <summary>
        /// The pictures of the Images game; each board draws six of them.
        /// </summary>
        private static readonly string[] Pictures =
        {
            "Butterfly", "Frog", "Spider", "Rabbits", "Chipmunk", "Cat", "Koala_bear", "Snake",
            "Train", "Car", "Plane", "Boat", "Beach", "Forest", "Mountains", "Vegetation",
            "Monkey", "Black_Swan", "Owl", "Snail"
        };

        /// <summary>
        /// What a face-down card shows: the Images game's answer frame.
        /// </summary>
        private const string CardBack = "frame_whois";

        /// <summary>
        /// Holds the twelve card images. Each card's ClassId is the picture it hides, and its
        /// Source is either CardBack or that picture.
        /// </summary>
        private Grid CardsGrid { get; set; } = new Grid();
        private Label PointsLabel { get; set; } = new Label();

        /// <summary>
        /// One recognizer is shared by all the cards; the sender of its Tapped event is the card.
        /// </summary>
        private TapGestureRecognizer CardTapRecognizer = new TapGestureRecognizer();

        private double Points { get; set; }

        /// <summary>
        /// The card turned first in the current try, or null when no card waits for its pair.
        /// </summary>
        private Image FirstCard;

        /// <summary>
        /// Set while a missed pair is shown, so that taps are ignored until it turns back.
        /// </summary>
        private bool Comparing;
        #endregion

        public MemoryGamePage()
        {
            Title = Localizator.Localize("GameMemory");
            NavigationPage.SetHasBackButton(this, false);
            CardTapRecognizer.Tapped += CardTapRecognizer_Tapped;
            for (int i = 0; i < 12; i++)
            {
                var card = new Image
                {
                    Aspect = Aspect.AspectFit,
                    WidthRequest = 28 * (App.ScreenWidth / 100),
                    HeightRequest = 17 * (App.ScreenHeight / 100)
                };
                card.GestureRecognizers.Add(CardTapRecognizer);
                CardsGrid.Children.Add(card, i % 3, i / 3);
            }
            CardsGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;

            PointsLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            PointsLabel.FontSize = 25;
            PointsLabel.TextColor = Color.FromHex("5A5D60");

            Content = new StackLayout
            {
                Padding = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.FromHex("#ECEFF1"),
                Children = { PointsLabel, CardsGrid }
            };
            this.AddCloseGameBarButton();
            ResetGameIndicators();
        }

        #region Events
        /// <summary>
        /// Turns a face-down card. The second card of a try either completes a pair or starts the
        /// pause after which both turn back. When the last pair is found, the ad is tried and the
        /// score dispatched.
        /// </summary>
        private async void CardTapRecognizer_Tapped(object sender, EventArgs e)
        {
            var card = (Image)sender;
            if (Comparing || IsUp(card))
            {
                return;
            }
            card.Source = card.ClassId;
            if (FirstCard == null)
            {
                FirstCard = card;
                return;
            }

            var first = FirstCard;
            FirstCard = null;
            if (first.ClassId == card.ClassId)
            {
                ShowPoints(Points + 20);
                if (CardsGrid.Children.All(c => IsUp((Image)c)))
                {
                    await AdsManager.TryDisplayAd();
                    using (var scoreHandler = new ScoreHandler(this))
                    {
                        await scoreHandler.Dispatch(new ScoreModel
                        {
                            Type = GameType.Memory,
                            Score = Points,
                            Date = DateTime.Now
                        });
                    }
                }
            }
            else
            {
                Comparing = true;
                ShowPoints(Math.Max(0, Points - 5));
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    first.Source = CardBack;
                    card.Source = CardBack;
                    Comparing = false;
                    return false;
                });
            }
        }
        #endregion

        /// <summary>
        /// Deals a new board at 0 points: six random pictures, twice each, in random order, all
        /// face down. ScoreHandler calls it for play again.
        /// </summary>
        public void ResetGameIndicators()
        {
            ShowPoints(0);
            FirstCard = null;
            Comparing = false;
            var deck = Pictures.OrderBy(p => Guid.NewGuid()).Take(6)
                .SelectMany(p => new[] { p, p })
                .OrderBy(p => Guid.NewGuid()).ToList();
            for (int i = 0; i < deck.Count; i++)
            {
                CardsGrid.Children[i].ClassId = deck[i];
                ((Image)CardsGrid.Children[i]).Source = CardBack;
            }
        }

        #region MetodosUsuales
        private bool IsUp(Image card)
        {
            return (card.Source as FileImageSource)?.File != CardBack;
        }

        private void ShowPoints(double points)
        {
            Points = points;
            PointsLabel.Text = Points + " Pts.";
        }
        #endregion
    }
}
