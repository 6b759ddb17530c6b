/*
 * Extends ListView with three bindable properties: JumpListColor, AllowSelection and
 * ScrollEnabled. Nothing shown reads them, so they take effect only through code that consumes
 * these values.
 */
using Xamarin.Forms;

namespace BrainO
{
    public class FlyOutListView : ListView
    {
        #region bindable properties

        /// <summary>
        /// Color.Default is the default, so nothing is set until a binding or setter supplies a
        /// color.
        /// </summary>
        public static readonly BindableProperty JumpListColorProperty =
            BindableProperty.Create<FlyOutListView, Color>(p => p.JumpListColor, Color.Default);

        public Color JumpListColor
        {
            get { return (Color)GetValue(JumpListColorProperty); }
            set { SetValue(JumpListColorProperty, value); }
        }

        /// <summary>
        /// AllowSelection and ScrollEnabled both default to false, so a list built without setting
        /// them starts with both turned off.
        /// </summary>
        public static readonly BindableProperty AllowSelectionProperty =
            BindableProperty.Create<FlyOutListView, bool>(p => p.AllowSelection, false);

        public bool AllowSelection
        {
            get { return (bool)GetValue(AllowSelectionProperty); }
            set { SetValue(AllowSelectionProperty, value); }
        }

        public static readonly BindableProperty ScrollEnabledProperty =
            BindableProperty.Create<FlyOutListView, bool>(p => p.ScrollEnabled, false);

        public bool ScrollEnabled
        {
            get { return (bool)GetValue(ScrollEnabledProperty); }
            set { SetValue(ScrollEnabledProperty, value); }
        }

        #endregion

        /// <summary>
        /// The constructor is empty, so every property value comes from its default or from
        /// bindings.
        /// </summary>
        public FlyOutListView()
        {
        }

    }
}
