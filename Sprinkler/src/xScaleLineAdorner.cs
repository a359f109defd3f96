/*
 * An adorner that draws the time-scale lines over the element it adorns. SetScaleData stores the
 * zoomed and default date ranges, the offset, the total width and the visible rectangle.
 * SetLineColor stores the brush and invalidates the visual. OnRender then builds a new DrawXScale
 * from the stored values and draws with that brush. SetScaleData does not invalidate by itself, so
 * new scale data shows only on the next render.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Sprinkler
{
	public class xScaleLineAdorner : Adorner
	{
		/// <summary>
		/// Replaced with a new DrawXScale on every render that has data.
		/// </summary>
		public DrawXScale drawXScale;

		Rect _viewRect;
		double _allwRect;
		double _offset;
		DateTime _startData, _endData, _defstartData, _defendData;
		private SolidColorBrush _lineBrush;

		public xScaleLineAdorner(UIElement adorneredElement) : base(adorneredElement) { }


		/// <summary>
		/// Nothing is drawn until SetScaleData has supplied a nonzero allwRect.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			if (_allwRect != 0)
			{
				drawXScale = new DrawXScale(drawingContext, _offset, _startData, _endData, _defstartData, _defendData, _allwRect, _viewRect);
				drawXScale.DrawScaleLineInfo(_lineBrush);
			}
		}

		public void SetScaleData(double offset, DateTime zoomstartData, DateTime zoomendData, DateTime defstartData, DateTime defendData, double allwRect, Rect viewRect)
		{
			_startData = zoomstartData;
			_endData = zoomendData;
			_defstartData = defstartData;
			_defendData = defendData;

			_offset = offset;
			_viewRect = viewRect;
			// No InvalidateVisual here; these values reach the screen on the next render, such as
			// the one SetLineColor triggers.
			_allwRect = allwRect;
		}

		public void SetLineColor(SolidColorBrush lineBrush)
		{
			_lineBrush = lineBrush;
			this.InvalidateVisual();
		}
	}
}
