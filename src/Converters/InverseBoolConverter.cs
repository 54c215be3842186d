/*
 * Binding converter that negates a boolean in both directions, so a view can bind to the opposite
 * of a flag. A null or non-bool value throws on the cast.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace DRAREZA.Converters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
