using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// A label drawn on a rounded, bordered background by the platform renderer.
    /// </summary>
    public class CustomLabel : Label
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomLabel), Color.Default);

        public Color BackGroundColor { get; set; }

        public int CornerRadius { get; set; }

        public int BorderWidth { get; set; }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}
