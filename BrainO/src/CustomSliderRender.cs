using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// Adds no members; Value, Minimum and Maximum behave as on Slider.
    /// </summary>
    public class CustomSliderRender : Slider
    {
        // This renderer is a transparent class. Platform specific code is held elsewhere
    }
}
