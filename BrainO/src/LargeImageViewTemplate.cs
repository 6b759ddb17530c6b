using BrainO.Core;

namespace BrainO
{
    /// <summary>
    /// One marker of the colours game's row: the name of the picture it shows.
    /// </summary>
    public class LargeImageViewTemplate : BaseViewModel
    {
        private string imageSource;

        public string ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }
    }
}
