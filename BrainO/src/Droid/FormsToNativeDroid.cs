/*
 * Turns a Xamarin.Forms view into an Android ViewGroup by creating its platform renderer, setting
 * layout parameters, laying out both the Forms view and the native group, and returning the
 * renderer's ViewGroup.
 */
using Android.Content;
using Android.Views;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BrainO.Droid
{
    public class FormsToNativeDroid
    {
        public static ViewGroup ConvertFormsToNative(Xamarin.Forms.View view, Rectangle size)
        {
            // Lays the native group out at three times the requested size. Example: WidthRequest
            // 100, HeightRequest 50 gives Layout(0, 0, 300, 150).
            IVisualElementRenderer vRenderer  = Platform.CreateRenderer(view);
            ViewGroup viewGroup = vRenderer.ViewGroup;
            vRenderer.Tracker.UpdateLayout();
            // These layout params use the requested size unchanged, while the native Layout call
            // below uses three times that size.
            var layoutParams = new ViewGroup.LayoutParams((int)view.WidthRequest, (int)view.HeightRequest);
            viewGroup.LayoutParameters = layoutParams;

            view.Layout(size);
            var width = view.WidthRequest * 3;
            var height = view.HeightRequest * 3;

            viewGroup.Layout(0, 0, (int)width, (int)height);
            return viewGroup;
        }
    }
}
