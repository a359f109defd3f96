/*
 * Maps a bool binding value straight to Visibility: true gives Visible, while false and null give
 * Collapsed. For non-null values this is the opposite of VisibleConverter, so two elements bound
 * to the same flag through the two converters show one at a time. ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows;


namespace Sprinkler {
	//***********************************************************************************
	//オブジェクトのDispProp.Visible-スプリンクラー用プロパティ
	//***********************************************************************************
	public class VisibleSprConverter : IValueConverter {
		//***********************************************************************************
		//表示用
		//***********************************************************************************
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo) {
			if(value == null )
				return Visibility.Collapsed;

			// A non-null value that is not a bool makes this cast throw InvalidCastException.
			if ((bool)value == true)
                return Visibility.Visible;
			else
				return Visibility.Collapsed;
		}

		//***********************************************************************************
		//OneWay未対応
		//***********************************************************************************
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo) {
			throw new NotSupportedException();
		}
	}
}
