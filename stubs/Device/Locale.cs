// Stands in for the phone's part: Droid/Dependency/Local_Android.cs (the phone's language).

using System.Globalization;
using Brain_O.Localization.Dependency;

namespace BrainO.Device
{
    /// <summary>
    /// The machine's culture name, e.g. "en-US".
    /// </summary>
    internal sealed class Locale : ILocale
    {
        public string GetCurrent()
        {
            return CultureInfo.CurrentCulture.Name;
        }
    }
}
