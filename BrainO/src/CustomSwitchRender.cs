using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// Adds no members, so bindings and events are those of Switch.
    /// </summary>
    public class CustomSwitchRender : Switch
    {
        // This renderer is a transparent class. Platform specific code is held elsewhere
    }
}
