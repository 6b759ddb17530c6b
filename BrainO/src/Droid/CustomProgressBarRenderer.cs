/*
 * Shows the custom progress bar as a native ProgressBar taken from an inflated layout, with its
 * progress drawable loaded from a resource. The element's ProgressNumber is treated as a fraction
 * and scaled by 100 into the native progress, both on every element change and whenever that
 * property changes.
 */
using Android.Views;
using Android.Widget;
using BrainO;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomProgressBar), typeof(CustomProgressBarRenderer))]
namespace BrainO.Droid
{
    public class CustomProgressBarRenderer : ProgressBarRenderer
    {
        /// <summary>
        /// The wheel view found in the inflated layout; it becomes the native control.
        /// </summary>
        Android.Widget.ProgressBar ProgressBar;
        /// <summary>
        /// The inflated parent layout, used only on the first pass.
        /// </summary>
        Android.Widget.RelativeLayout RelativeLayout;

        public CustomProgressBarRenderer() : base()
        {
            
        }

        protected override void OnElementChanged(
          ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);

            // The first pass adopts the inflated wheel; every pass then sets the progress and the
            // drawable.
            if (Control == null)
            {
                LayoutInflater LayoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);

                // Inflated with no parent and without attaching, so the layout itself is never
                // shown.
                RelativeLayout = (Android.Widget.RelativeLayout) LayoutInflater.Inflate(
                    Resource.Layout.CustomControlProgressBar, null, false);

                ProgressBar = RelativeLayout.FindViewById<Android.Widget.ProgressBar>(
                    Resource.Id.customProgressWheel);
                
                // The wheel leaves the inflated layout before the renderer adopts it.
                RelativeLayout.RemoveView(ProgressBar);
                SetNativeControl(ProgressBar);
            }

            // A ProgressNumber of 0.456 gives 45.6, which the int cast truncates to 45.
            Control.Progress = (int)(((CustomProgressBar)Element).ProgressNumber * 100);

            // The progress drawable is loaded from the resource again on every element change.
            Control.ProgressDrawable = this.Resources.GetDrawable(Resource.Drawable.ProgressBarStyleHorizontal);
        }

        protected override void OnElementPropertyChanged(
          object sender,
          System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Updates are skipped while the element or the native view is missing.
            if (this.Element == null || this.Control == null)
            {
                return;
            }
            if (e.PropertyName == CustomProgressBar.ProgressNumberProperty.PropertyName)
            {
                // Uses the same scaling as the initial set, so 0.5 becomes 50.
                this.Control.Progress = (int)(((CustomProgressBar)Element).ProgressNumber * 100);
            }
        }

    }
}
