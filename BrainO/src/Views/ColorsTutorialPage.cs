using System;
using Brain_O.Localization;
using Xamarin.Forms;

namespace BrainO.Views
{
    /// <summary>
    /// Modal page telling how to play the colours game, with the paint images of
    /// ColorsTutorialGameViewModel as an example sequence. Its button pops it and then invokes
    /// ShowTutorialFinished when set.
    /// </summary>
    public class ColorsTutorialPage : ContentPage
    {
        #region Properties
        public Action ShowTutorialFinished { get; set; }

        BtnImgRender CloseButton { get; set; } = new BtnImgRender();
        #endregion

        #region Initializers
        public ColorsTutorialPage()
        {
            BindingContext = new ColorsTutorialGameViewModel();
            Title = Localizator.Localize("ColorsTutorialTitle");
            BackgroundColor = Color.White;

            // The example sequence, drawn as the paint buttons of the game are.
            var paints = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            foreach (var color in new[] { "RedColor", "BlueColor", "GreenColor" })
            {
                var paint = new Image { WidthRequest = 14 * App.ScreenWidth / 100, HeightRequest = 12 * App.ScreenHeight / 100 };
                paint.SetBinding(Image.SourceProperty, color);
                paints.Children.Add(paint);
            }

            CloseButton.Text = Localizator.Localize("CloseTag");
            CloseButton.Source = "boton_start";
            CloseButton.SourcePress = "boton_start_press";
            CloseButton.TextColor = Color.White;
            CloseButton.VerticalOptions = LayoutOptions.EndAndExpand;
            CloseButton.Clicked += CloseButton_Clicked;

            var layout = new StackLayout { Padding = new Thickness(20), Spacing = 15 };
            layout.Children.Add(new Label { Text = Title, FontSize = 25, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center });
            foreach (var key in new[] { "ColorsTutorialWatch", "ColorsTutorialExample", "ColorsTutorialRepeat", "ColorsTutorialScore" })
            {
                layout.Children.Add(new Label { Text = Localizator.Localize(key), TextColor = Color.FromHex("575756"), FontSize = 18 });
            }
            // The paints illustrate the example line.
            layout.Children.Insert(3, paints);
            layout.Children.Add(CloseButton);
            Content = layout;
        }
        #endregion

        #region Events
        async void CloseButton_Clicked(object sender, EventArgs e)
        {
            // The handler unhooks itself so that a second tap cannot pop a second page.
            CloseButton.Clicked -= CloseButton_Clicked;
            if (App.SoundButtons)
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            await Navigation.PopModalAsync();
            ShowTutorialFinished?.Invoke();
        }
        #endregion
    }
}
