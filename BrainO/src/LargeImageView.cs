using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// The item view of the colours game's marker row: a LargeImage showing the item's
    /// ImageSource.
    /// </summary>
    public class LargeImageView : ContentView
    {
        public LargeImageView()
        {
            var image = new LargeImage { Aspect = Aspect.AspectFit };
            image.SetBinding(LargeImage.ImageSourceProperty, nameof(LargeImageViewTemplate.ImageSource));
            Content = image;
        }
    }
}
