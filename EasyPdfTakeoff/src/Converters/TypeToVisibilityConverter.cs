/*
 * Maps the runtime Type of a draw item to Visible or Collapsed for one editor field, so a binding
 * shows only the fields that apply to that item. The converter parameter names the field, and the
 * bound value must be the item's Type. Matching is by exact type, so a subclass of a listed type
 * is collapsed.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using EasyPdfTakeoff.Core.Abstract;
using System.Windows;
using EasyPdfTakeoff.Controls;
using EasyPdfTakeoff.Controls.DrawItems;
namespace EasyPdfTakeoff.Converters
{
    public class TypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a string or the cast throws, and a null parameter falls to the
            // default case. The value must be a Type or null; null never matches and gives
            // Collapsed, and any other object makes the casts below throw.
            string param = (string)parameter;

            switch (param)
            {
                // The text field applies to Counter and to the note types CloudNote,
                // ArrowRectNote, RectNote, CircleNote and TextNote.
                case "Text":
                    if ((Type)value== typeof(Counter) || (Type)value == typeof(CloudNote) || (Type)value == typeof(ArrowRectNote) || (Type)value == typeof(RectNote) || (Type)value == typeof(CircleNote) || (Type)value == typeof(TextNote))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // TextSize applies to the note types plus Legend, but not to Counter.
                case "TextSize":
                    if ((Type)value == typeof(TextNote) || (Type)value == typeof(CloudNote) || (Type)value == typeof(ArrowRectNote) || (Type)value == typeof(RectNote) || (Type)value == typeof(CircleNote) || (Type)value == typeof(Legend))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // Opacity applies to every type that appears anywhere in this converter.
                case "Opacity":
                    if ((Type)value == typeof(TextNote) || (Type)value == typeof(Counter) || (Type)value == typeof(Rectangle) || (Type)value == typeof(Line) || (Type)value == typeof(Perimenter)
                        || (Type)value == typeof(Area)||(Type)value == typeof(CloudNote) || (Type)value == typeof(ArrowRectNote) || (Type)value == typeof(RectNote) || (Type)value == typeof(CircleNote) || (Type)value == typeof(Legend))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // Thickness applies to TextNote, Line, Perimenter, ArrowRectNote and Legend.
                case "Thickness":
                    if ((Type)value == typeof(TextNote) || (Type)value == typeof(Line) || (Type)value == typeof(Perimenter) || (Type)value == typeof(ArrowRectNote) || (Type)value == typeof(Legend))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // Rate, Count and Multiple share the same five measuring types: Area, Rectangle,
                // Counter, Perimenter and Line.
                case "Rate":
                    if ((Type)value == typeof(Area) || (Type)value == typeof(Rectangle) || (Type)value == typeof(Counter) || (Type)value == typeof(Perimenter) || (Type)value == typeof(Line))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                case "Count":
                    if ((Type)value == typeof(Line) || (Type)value == typeof(Counter) || (Type)value == typeof(Area) || (Type)value == typeof(Rectangle) || (Type)value == typeof(Perimenter))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // SlopeAngle and IsSubDivide apply only to Line and Perimenter.
                case "SlopeAngle":
                    if ((Type)value == typeof(Line) || (Type)value == typeof(Perimenter))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                case "Multiple":
                    if ((Type)value == typeof(Line) || (Type)value == typeof(Counter) || (Type)value == typeof(Area) || (Type)value == typeof(Rectangle) || (Type)value == typeof(Perimenter))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                case "IsSubDivide":
                    if ((Type)value == typeof(Line) || (Type)value == typeof(Perimenter))
                        return Visibility.Visible;
                    else return Visibility.Collapsed;
                // Any other field name collapses the control.
                default:
                    return Visibility.Collapsed;
            }

        }

        /// <summary>
        /// One-way only: a binding that writes back throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
