using Android.Graphics.Drawables;
using BrainO;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ImageLoadingAnimRender), typeof(ImageLoadingAnimRenderer))]
namespace BrainO.Droid
{
    /// <summary>
    /// Shows the four images in the element's SourceList as a looping background animation.
    /// </summary>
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
                var Element = base.Element as ImageLoadingAnimRender;

                var clsBulb = new AnimationDrawable();
                clsBulb.OneShot = false;
                // SourceList must hold at least four entries; each frame lasts 100 ms, so one
                // cycle takes 400 ms.
                clsBulb.AddFrame(ResourceManager.GetDrawable(this.Resources, Element.SourceList[0]), 100);
                clsBulb.AddFrame(ResourceManager.GetDrawable(this.Resources, Element.SourceList[1]), 100);
                clsBulb.AddFrame(ResourceManager.GetDrawable(this.Resources, Element.SourceList[2]), 100);
                clsBulb.AddFrame(ResourceManager.GetDrawable(this.Resources, Element.SourceList[3]), 100);
                Control.Background = clsBulb;
                clsBulb.Start();
            }
        }
    }
}
