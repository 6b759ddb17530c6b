using Android.Content;
using BrainO.Droid;
using BrainO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FlyOutListView), typeof(FlyOutListViewRenderer))]
namespace BrainO.Droid
{
    /// <summary>
    /// List view renderer for FlyOutListView, the side menu's list.
    /// </summary>
    public class FlyOutListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // Stops the list acting as a scroll container.
            Control.SetScrollContainer(false);
        }
    }
}
