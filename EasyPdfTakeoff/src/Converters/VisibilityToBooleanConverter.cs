/*
 * Converts Visible to true and both Hidden and Collapsed to false; converting back gives Visible
 * or Hidden, so Collapsed does not survive a round trip.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
namespace EasyPdfTakeoff.Converters
{
    public class VisibilityToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // false maps to Hidden, which keeps the element's layout space.
            return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
