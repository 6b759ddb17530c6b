using Android.Content;
using BrainO.Droid;
using Brain_O.DroidAndHUB;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyListView), typeof(FlyOutListViewRenderer))]
namespace BrainO.Droid
{
    /// <summary>
    /// List view renderer for MyListView.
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
