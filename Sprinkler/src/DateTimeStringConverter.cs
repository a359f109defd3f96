/*
 * One-way WPF binding converter that turns a double time into the list's date string.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Sprinkler
{
    /// <summary>
    /// WaterSp内部時刻(double)を一覧表示用の日時文字列に変換する
    /// </summary>
    public class DateTimeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; any other boxed type fails the unboxing cast.
            return MySprinklerUty.RetDateTimeString((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws on any write-back, so it suits only one-way bindings.
            throw new NotSupportedException();
        }
    }
}
