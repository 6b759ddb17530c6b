/*
 * Plain data for one flyout entry, with Title and IconSource read by FlyOutMenuCell bindings.
 */
using Brain_O.Localization;
using BrainO.Constants;
using Xamarin.Forms;

namespace BrainO
{
    public class FlyOutMenuItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }

        public Strings.PageToShow TargetType { get; set; }
    }
}
