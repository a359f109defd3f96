/*
 * Draws a vertical scale over its adorned element; SetScaleData stores the zoom and default
 * ranges, and each render builds a fresh DrawYScale from them.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sprinkler
{
	public class yScaleLineAdorner : Adorner
	{
		public DrawYScale drawYScale;

		Rect _hViewRect;
		double _allhRect;
		double _offset, _startData, _endData, _defstartData, _defendData;
		private SolidColorBrush _lineBrush;

		public yScaleLineAdorner(UIElement adorneredElement) : base(adorneredElement) { }


		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// _allhRect stays 0 until SetScaleData gives a nonzero value, so nothing is drawn
			// before then.
			if (_allhRect != 0)
			{
				drawYScale = new DrawYScale(drawingContext, _offset, _startData, _endData, _defstartData, _defendData, _allhRect, _hViewRect);
				drawYScale.DrawScaleLineInfo(_lineBrush);
			}
		}

		public void SetScaleData(double offset, double zoomstartData, double zoomendData, double defstartData, double defendData, double allhRect, Rect hViewRect)
		{
			// Storing does not invalidate; the new values appear on the next render, such as the
			// one SetLineColor requests.
			_startData = zoomstartData;
			_endData = zoomendData;
			_defstartData = defstartData;
			_defendData = defendData;

			_offset = offset;
			_hViewRect = hViewRect;
			_allhRect = allhRect;
		}

		public void SetLineColor(SolidColorBrush lineBrush)
		{
			_lineBrush = lineBrush;
			this.InvalidateVisual();
		}
	}
}
