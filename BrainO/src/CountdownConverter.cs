/*
 * Formats a count of seconds as "HH : MM : SS" text for one-way bindings. Values under one second
 * show a dash placeholder, and values of one full day or more show a fixed cap.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace BrainO
{
    public class CountdownConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed double, because this cast fails for any other type.
            TimeSpan t = TimeSpan.FromSeconds((double)value);
            if (t.TotalSeconds < 1)
            {
                return "-- : --";
            }
            else if (t.TotalSeconds >= 86400)
            {
                // From one full day upward, TimeSpan.Hours would wrap back to 0, so the display is
                // capped instead.
                return "24 : 00 : 00";
            }
            else
            {
                // For example, 3725 seconds gives "01 : 02 : 05".
                return string.Format("{0:D2} : {1:D2} : {2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
        }

        public object ConvertBack(object value, System.Type targetType,
         object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
