using Xamarin.Forms;

namespace BrainO
{
    public class LetterPage : ContentPage
    {
    }
}
