/*
 * Registers an Android ILocale with the Xamarin.Forms DependencyService, reporting the device's
 * default Java locale as a hyphenated language tag.
 */
using System;
using Android.Content;
using Brain_O.Localization.Dependency;
using BrainO.Droid.Dependency;
using Xamarin.Forms;

[assembly: Dependency(typeof(Local_Android))]
namespace BrainO.Droid.Dependency
{
    public class Local_Android : ILocale
    {
        public string GetCurrent()
        {
            // A Java locale such as "en_US" becomes "en-US".
            return Java.Util.Locale.Default.ToString().Replace("_", "-");
        }
    }
}
