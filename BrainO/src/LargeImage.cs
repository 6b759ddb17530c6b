/*
 * Subclass of Image that exposes a bindable string property and, on platforms other than Android,
 * copies each new value into Source from the property-changed callback.
 */
using Xamarin.Forms;
using BrainO;

namespace BrainO
{
    public class LargeImage : Image
    {
        /// <summary>
        /// The callback fires when the stored value changes, through the setter or a one-way
        /// binding; the default value is null.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create("ImageSource", typeof(string), typeof(LargeImage), null, BindingMode.OneWay, null,
         (bindable, oldValue, newValue) =>
         {
             // On Android nothing is assigned here; elsewhere the string becomes Source through
             // ImageSource's implicit string conversion.
             if (Xamarin.Forms.Device.OS != TargetPlatform.Android)
             {
                 var largeImage = (LargeImage)bindable;
                 largeImage.Source = (ImageSource)largeImage.ImageSource;
             }
         });

        public string ImageSource
        {
            get { return GetValue(ImageSourceProperty) as string; }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
