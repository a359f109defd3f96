/*
 * A WPF binding converter that shows a uint serial ID as lowercase hex without leading zeros, for
 * example 255 as "ff", and shows an empty string for null or zero; converting back throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Sprinkler
{
    public class SerialIDConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "";
            // The unboxing cast requires a boxed uint, and any other boxed type throws
            // InvalidCastException.
            if ((uint)value == 0) return "";
            return string.Format("{0:x}", (uint)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    } //SerialIDConverter
}
