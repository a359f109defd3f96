/*
 * Hosts drawn Visual objects on a Canvas by keeping its own list and reporting that list as the
 * element's visual children, so WPF renders and hit-tests whatever AddVisual has registered.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sprinkler
{
	public class DrawCanvas : Canvas
	{
		public Brush RhBackground
		{
			get { return (Brush)GetValue(RhBackgroundProperty); }
			set { SetValue(RhBackgroundProperty, value);}
		}

		public static readonly DependencyProperty RhBackgroundProperty =
			DependencyProperty.Register("RhBackground", typeof(Brush), typeof(DrawCanvas),
			new FrameworkPropertyMetadata((Brush)null, FrameworkPropertyMetadataOptions.AffectsRender));


			/// <summary>
			/// Sole source of visual children; elements placed in the Canvas Children collection
			/// are not reported by the overrides below.
			/// </summary>
			List<Visual> visuals = new List<Visual>();
		public DrawCanvas() { }

		protected override int VisualChildrenCount
		{
			get { return visuals.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return visuals[index];
		}

		public void AddVisual(Visual visual)
		{
			visuals.Add(visual);
			AddVisualChild(visual);
			AddLogicalChild(visual);
		}

		public void DeleteVisual(Visual visual)
		{
			visuals.Remove(visual);
			RemoveVisualChild(visual);
			RemoveLogicalChild(visual);
		}
	}
}
