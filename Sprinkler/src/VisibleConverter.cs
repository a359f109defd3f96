/*
 * Maps a bool binding value to Visibility inversely: true gives Collapsed, false gives Visible,
 * and null also gives Collapsed. Only one-way bindings work, since ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows;


namespace Sprinkler {
	//***********************************************************************************
	//オブジェクトのDispProp.Visibleプロパティ
	//***********************************************************************************
	public class VisibleConverter : IValueConverter {
		//***********************************************************************************
		//表示用（Visibleに変換）
		//***********************************************************************************
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo) {
			if(value == null )
				return Visibility.Collapsed;

			// A non-null value that is not a bool makes this cast throw InvalidCastException.
			if ((bool)value == true)
				return Visibility.Collapsed;
			else
				return Visibility.Visible;
		}

		//***********************************************************************************
		//OneWay未対応
		//***********************************************************************************
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo) {
			throw new NotSupportedException();
		}
	}
}
