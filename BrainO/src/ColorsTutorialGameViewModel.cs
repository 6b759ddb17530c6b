/*
 * Holds three paint images for a colors tutorial view and exposes each one as a bindable property.
 * Each setter stores the new image and raises a change notification with the property's name, so a
 * bound view redraws that image. The images are loaded by file name when the object is built, and
 * the empty constructor adds nothing.
 */
using BrainO.Constants;
using BrainO.Core;
using Xamarin.Forms;

namespace BrainO
{
    public class ColorsTutorialGameViewModel : BaseViewModel
    {
        #region Props
        /// <summary>
        /// Each field starts from an image resource named by file, so a binding finds an image
        /// before any setter runs.
        /// </summary>
        protected ImageSource _redColor = ImageSource.FromFile("paint_1");
        protected ImageSource _blueColor = ImageSource.FromFile("paint_4");
        protected ImageSource _greenColor = ImageSource.FromFile("panint_3");
        #endregion
        #region Init
        public ColorsTutorialGameViewModel()
        {
        }
        #endregion
        #region Getters and setters
        public ImageSource RedColor
        {
            get
            {
                return _redColor;
            }
            set
            {
                _redColor = value;
                OnPropertyChanged(nameof(RedColor));
            }
        }
        public ImageSource BlueColor
        {
            get
            {
                return _blueColor;
            }
            set
            {
                _blueColor = value;
                OnPropertyChanged(nameof(BlueColor));
            }
        }
        public ImageSource GreenColor
        {
            get
            {
                return _greenColor;
            }
            set
            {
                _greenColor = value;
                OnPropertyChanged(nameof(GreenColor));
            }
        }
        #endregion
    }
}
