using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// A label with rounded corners, filled with BackgroundBorderColor inside a BorderColor edge.
    /// </summary>
    public class RoundLabel : Label
    {
        public int CornerRadius { get; set; }

        public Color BackgroundBorderColor { get; set; }

        public Color BorderColor { get; set; }
    }
}
