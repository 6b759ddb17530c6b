using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;

namespace BrainO.Droid.Extentions
{
	/// <summary>
	/// extensions for image source
	/// </summary>
	internal static class ImageSourceExtensions
	{
        /// <summary>
        /// return imageHandler for specific source of image
        /// </summary>
        /// <returns>The image handler.</returns>
        /// <param name="source">Source.</param>
        internal static IImageSourceHandler GetImageHandler(this ImageSource source)
		{
			// Returns null for any other ImageSource type.
			IImageSourceHandler returnValue = null;
			if (source is UriImageSource)
			{
                returnValue = new ImageLoaderSourceHandler();
			}
			else if (source is FileImageSource)
			{
                returnValue = new FileImageSourceHandler();
			}
			else if (source is StreamImageSource)
			{
                returnValue = new StreamImagesourceHandler();
			}
			return returnValue;
		}
	}
}
