/*
 * Formats a bound value as a dash-separated key. It removes existing dashes, then splits the text
 * into groups of 8, 4, 4, 4 and the rest, adding only as many dashes as the length reaches.
 * ConvertBack returns the value unchanged.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace EasyPdfTakeoff.Converters
{
    public class StringToSoftwareKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;
            var originalText = value.ToString().Replace("-", string.Empty);
            if (originalText.Length < 9)
                return originalText;
            // For example, the 10-character text ABCDEFGHIJ becomes ABCDEFGH-IJ, and anything
            // under 9 characters was returned above without a dash.
            if (originalText.Length < 14)
                return Regex.Replace(originalText, "(\\w{8})(\\w{0,4})", "$1-$2");
            if (originalText.Length < 19)
                return Regex.Replace(originalText, "(\\w{8})(\\w{4})(\\w{0,4})", "$1-$2-$3");
            if (originalText.Length < 24)
                return Regex.Replace(originalText, "(\\w{8})(\\w{4})(\\w{4})(\\w{0,4})", "$1-$2-$3-$4");
            return Regex.Replace(originalText, "(\\w{8})(\\w{4})(\\w{4})(\\w{4})(\\w+)", "$1-$2-$3-$4-$5");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
