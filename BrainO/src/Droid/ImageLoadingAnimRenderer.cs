/*
 * Shows a repeating frame animation, built from the element's first four SourceList entries, as
 * the background of the native image view. The animation is built and started each time an element
 * attaches while the native view exists.
 */
using Android.Graphics.Drawables;
using BrainO;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ImageLoadingAnimRender), typeof(ImageLoadingAnimRenderer))]
namespace BrainO.Droid
{
    public class ImageLoadingAnimRenderer : ImageRenderer

    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                SetImageAnimSource();
            }
        }

        protected void SetImageAnimSource()
        {
            if (Control != null)
            {
                // Here's the class we originally created
                var animElement = base.Element as ImageLoadingAnimRender;

                var animation = new AnimationDrawable();
                // OneShot false makes the frames repeat instead of stopping on the last one.
                animation.OneShot = false;
                // SourceList must hold at least four entries; only the first four are used, each
                // shown for 100 ms, so one cycle lasts 400 ms.
                animation.AddFrame(ResourceManager.GetDrawable(this.Resources, animElement.SourceList[0]), 100);
                animation.AddFrame(ResourceManager.GetDrawable(this.Resources, animElement.SourceList[1]), 100);
                animation.AddFrame(ResourceManager.GetDrawable(this.Resources, animElement.SourceList[2]), 100);
                animation.AddFrame(ResourceManager.GetDrawable(this.Resources, animElement.SourceList[3]), 100);
                // Assigned as the view's background, so it is drawn behind any image the base
                // renderer sets.
                Control.Background = animation;
                animation.Start();
            }
        }
    }
}
