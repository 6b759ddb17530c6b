using Xamarin.Forms;

namespace BrainO.Pages
{
    public class MemoryGamePage : ContentPage
    {
    }
}
