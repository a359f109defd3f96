/*
 * A dialog for picking a color: OK copies the picker's selected brush into the SetColors
 * dependency property and sets a true dialog result, Cancel sets false, and pressing on a text
 * block drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Sprinkler
{
	/// <summary>
	/// ColorSettingWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class ColorSettingWindow : Window
	{
		public ColorSettingWindow()
		{
			this.InitializeComponent();
		}

		public SolidColorBrush SetColors
		{
			get { return (SolidColorBrush)GetValue(SetColorsProperty); }
			set { SetValue(SetColorsProperty, value); }
		}
		// Using a DependencyProperty as the backing store for SetColors.  This enables animation, styling, binding, etc...
		private static readonly DependencyProperty SetColorsProperty =
			DependencyProperty.Register("SetColors", typeof(SolidColorBrush), typeof(ColorSettingWindow), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

		/// <summary>
		/// Registered only for SetColors on this type, so target is always a ColorSettingWindow and
		/// the property check always passes.
		/// </summary>
		static private void OnPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			ColorSettingWindow window = target as ColorSettingWindow;
			if (e.Property == SetColorsProperty)
			{
				window.SetColors = (SolidColorBrush)e.NewValue;
			}
		}

		private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.SetColors = MyColorPickerCnt._selectSolidColorBrush;
			this.DialogResult = true;
			this.Close();
		}

		private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove needs the left mouse button to be down, which holds inside this
			// MouseLeftButtonDown handler.
			this.DragMove();
		}
	}
}
