/*
 * Builds a white 500 by 500 card for sharing a score. The constructor places the given image file
 * in grid column 0 and the given text in column 1.
 */
using Xamarin.Forms;

namespace BrainO
{
    public class ShareScoreView : Grid
    {
        public ShareScoreView(string txtShareScore, string imgShareScore)
        {
            DrawImageShareScore(txtShareScore, imgShareScore);
        }

        private void DrawImageShareScore(string txtShareScore, string imgShareScore)
        {
            // The image, the label and the grid itself all request the same 500 units, so the two
            // side-by-side children together ask for more than the card's width.
            int height = 500;
            int width = 500;

            Label labelText = new Label();
            labelText.Text = txtShareScore;
            labelText.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            labelText.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            labelText.HeightRequest = height;
            labelText.WidthRequest = width;
            labelText.HorizontalOptions = LayoutOptions.CenterAndExpand;
            labelText.VerticalOptions = LayoutOptions.CenterAndExpand;
            labelText.HorizontalTextAlignment = TextAlignment.Start;
            labelText.VerticalTextAlignment = TextAlignment.Center;

            Image image = new Image();

            image.Source = ImageSource.FromFile(imgShareScore);
            image.HeightRequest = height;
            image.WidthRequest = width;
            // AspectFit scales the picture to fit inside its cell without cropping or distortion.
            image.Aspect = Aspect.AspectFit;
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            image.VerticalOptions = LayoutOptions.CenterAndExpand;
            // Adding at column 1 makes the grid create a second column, so the text sits to the
            // right of the image.
            this.Children.Add(image, 0, 0);
            this.Children.Add(labelText, 1, 0);

            this.HeightRequest = height;
            this.WidthRequest = width;
            this.HorizontalOptions = LayoutOptions.CenterAndExpand;
            this.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.BackgroundColor = Color.White;
        }
    }
}
