/*
 * Converts a bound Thickness into one whose top is 25 larger; Thickness is a value type, so the
 * source value is not changed. The value must be a boxed Thickness for the unboxing cast to
 * succeed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sprinkler
{
    public class MyLineMarginConverter : IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness t = (Thickness)value;  //object形をThickness形にCastする
            t.Top += 25;                       //Topのみ+25でThicknessを返す
            return t;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 今回使わないので、何でもOK。
            throw new Exception("");
        }

        #endregion

    }
}
