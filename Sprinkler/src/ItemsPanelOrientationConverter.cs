/*
 * Binding converter that returns Orientation.Horizontal only when the value is an ItemsPresenter
 * whose templated parent is a TreeViewItem. In every other case it returns Binding.DoNothing,
 * leaving the target property unchanged. Converting back is not supported and throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;


namespace Sprinkler {
	//***********************************************************************************
	//親機階層用コンバータ
	//***********************************************************************************
	public class ItemsPanelOrientationConverter : IValueConverter {
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			ItemsPresenter	presenter = value as ItemsPresenter;
			if( presenter == null )
				return Binding.DoNothing;

			TreeViewItem item = presenter.TemplatedParent as TreeViewItem;
			if( item == null ) {
				return Binding.DoNothing;
			}

			return Orientation.Horizontal;
		}
		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			throw new NotSupportedException("failed");
		}
	}
}
