/*
 * Maps a bound value's text to a Xamarin.Forms color for one-way bindings, with navy for any
 * unrecognized name.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace BrainO
{
    public class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Lowercasing first means "Aqua" and "AQUA" both match. The default branch returns the
            // same color as the "navy" case.
            switch ((value.ToString()).ToLower())
            {
                case "navy":
                    return Color.Navy;
                case "aqua":
                    return Color.Aqua;
                case "orange":
                    return Color.FromHex("#FF4500");
                default:
                    return Color.Navy;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
