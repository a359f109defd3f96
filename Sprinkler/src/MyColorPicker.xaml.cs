/*
 * Builds a color picker at load time from two palettes: a 216-color grid of evenly stepped RGB
 * values and one swatch per named WPF brush. Both kinds of swatch share one click handler, which
 * shows the flat color in a preview, keeps it in _selectSolidColorBrush and publishes a
 * white-highlighted radial gradient of it through SelectColors.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sprinkler
{
	/// <summary>
	/// MyColorPicker.xaml の相互作用ロジック
	/// </summary>
	public partial class MyColorPicker : UserControl
	{
		public MyColorPicker()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Holds the last clicked flat color; SelectColors holds the gradient version instead.
		/// </summary>
		public SolidColorBrush _selectSolidColorBrush = new SolidColorBrush(Colors.Black);

		#region 依存プロパティ

		/// <summary>
		/// 選択色
		/// </summary>
		private static readonly DependencyProperty SelectColorsProperty =
			DependencyProperty.Register("SelectColors", typeof(Brush), typeof(MyColorPicker),
										new FrameworkPropertyMetadata(Brushes.Black));

		/// <summary>
		/// ユーザーが選択する色を取得または設定します。
		/// </summary>
		public Brush SelectColors
		{
			get { return (Brush)GetValue(SelectColorsProperty); }
			set { SetValue(SelectColorsProperty, value); }
		}

		#endregion

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			SetInitColor();
			SetInitColor2();
		}

		private void SetInitColor()
		{
			// Each channel takes six levels 51 apart, covering 0 to 255 (51 × 5 = 255), giving 6 ×
			// 6 × 6 = 216 borders added in red, green, blue nesting order.
			for (int red = 0; red < 6; red++)
			{
				for (int green = 0; green < 6; green++)
				{
					for (int blue = 0; blue < 6; blue++)
					{
						SolidColorBrush scb = new SolidColorBrush();

						int intR = 51 * red;
						int intG = 51 * green;
						int intB = 51 * blue;
						scb.Color = Color.FromArgb(255, System.Convert.ToByte(intR), System.Convert.ToByte(intG), System.Convert.ToByte(intB));

						Border border = new Border();
						border.Background = scb;
						border.BorderThickness = new Thickness(0.6);
						border.BorderBrush = Brushes.Gray;
						border.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(Grid_MouseLeftButtonDownHandler));
						GridPanelA.Children.Add(border);
					}
				}
			}

			// Lays the 216 borders out as 18 rows of 12; child 50 (red 1, green 2, blue 2, color
			// 51,102,102) lands at row 4, column 2.
			for (int i = 0; i < 18; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					Grid.SetColumn(GridPanelA.Children[i * 12 + j], j);
					Grid.SetRow(GridPanelA.Children[i * 12 + j], i);
				}
			}
		}

		private void SetInitColor2()
		{
			// Each public static property of Brushes is a named color; its name is turned back
			// into a brush by BrushConverter and shown with the name as tooltip.
			Type type = typeof(Brushes);
			PropertyInfo[] pi = type.GetProperties();
			foreach (PropertyInfo p in pi)
			{
				BrushConverter brushConverter = new BrushConverter();
				Brush brush = brushConverter.ConvertFromString(p.Name) as Brush;
				Rectangle rect = new Rectangle();
				rect.Fill = brush;
				rect.ToolTip = p.Name;
				rect.Stroke = Brushes.Gray;
				rect.StrokeThickness = 0.5;
				rect.AddHandler(UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(Grid_MouseLeftButtonDownHandler));

				WindowsBrushGrid.Children.Add(rect);
			}
		}

		private void Grid_MouseLeftButtonDownHandler(object sender, RoutedEventArgs e)
		{
			GradientStop firstGradientStop;
			GradientStop secondGradientStop;
			// Only an exact Rectangle type takes this branch; any other sender is cast to Border,
			// and both fill casts rely on swatches carrying solid brushes.
			if (sender.GetType().Equals(typeof(Rectangle)))
			{
				SelectColor.Fill = ((Rectangle)sender).Fill;
				firstGradientStop = new GradientStop((((SolidColorBrush)((Rectangle)sender).Fill)).Color, 1);
				secondGradientStop = new GradientStop(Colors.White, 0);
			}
			else
			{
				SelectColor.Fill = ((Border)sender).Background;
				firstGradientStop = new GradientStop((((SolidColorBrush)((Border)sender).Background)).Color, 1);
				secondGradientStop = new GradientStop(Colors.White, 0);
			}

			_selectSolidColorBrush = (SolidColorBrush)SelectColor.Fill;

			// Offset 0 is white and offset 1 the chosen color, so with the origin at 0.3, 0.3 the
			// ellipse shows a highlight toward the upper left fading into the color at the rim.
			RadialGradientBrush wrk = new RadialGradientBrush();
			wrk.GradientOrigin = new Point(0.3, 0.3);
			wrk.RadiusX = 0.5;
			wrk.RadiusY = 0.5;
			wrk.GradientStops.Add(firstGradientStop);
			wrk.GradientStops.Add(secondGradientStop);
			SelectEllipse.Fill = wrk;
			SelectColors = wrk;

		}

		private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			SelectColor.Fill = ((Border)sender).Background;
		}
	}
}
