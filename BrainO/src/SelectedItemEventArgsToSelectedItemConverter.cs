/*
 * Turns SelectedItemChangedEventArgs into the selected item for one-way bindings.
 */
namespace BrainO{
	using System;
	using Xamarin.Forms;

	public class SelectedItemEventArgsToSelectedItemConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture){
			// value must be a SelectedItemChangedEventArgs; otherwise the as-cast yields null and
			// this line throws.
			return (value as SelectedItemChangedEventArgs).SelectedItem;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture){
			throw new NotSupportedException();
		}
	}
}
