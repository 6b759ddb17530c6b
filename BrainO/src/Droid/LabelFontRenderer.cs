/*
 * Gives each label handled by this renderer the ARLRDBD.TTF asset font, creating it anew from the
 * app's assets each time an element attaches.
 */
using Android.Graphics;
using BrainO.Droid;
using BrainO.Droid.Extentions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof(Label), typeof(LabelFontRenderer))]
namespace BrainO.Droid
{
    public class LabelFontRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

			// Runs after the base renderer has set up the native view.
			Control.Typeface = Typeface.CreateFromAsset (Forms.Context.Assets, "ARLRDBD.TTF");
        }
    }
}
