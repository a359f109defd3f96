/*
 * Adorner that draws an X-axis time-scale strip along the bottom of the adorned element.
 * SetScaleData stores the zoomed and full time ranges, the offset, the total scale width and the
 * view area. OnRender draws nothing until a nonzero total width has been set; after that it fills
 * a band of height _hRect with a vertical gradient and hands the stored values to DrawXScale to
 * draw the scale. SetScaleData does not request a redraw itself, so new values appear at the next
 * render.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

namespace Sprinkler {
	public class XScaleAdorner : Adorner {
		DrawXScale	drawXScale;
        Rect		_viewRect;					// 表示エリア
        double		_allwRect;					// Xスケールエリアの全幅
		double		_offset;					// 先頭のオフセットポジション
        DateTime	_startData;					// 表示開始時間
        DateTime	_endData;					// 表示終了時間
        DateTime	_defstartData;				// 全時間データの開始時間
        DateTime	_defendData;				// 全時間データの終了時間
        double		_hRect;						// Y軸幅

		public XScaleAdorner( UIElement adorneredElement, double hRect) : base( adorneredElement ) {
			_offset		= 0;
            _hRect      = hRect;
		}
		protected override void OnRender( DrawingContext drawingContext ) {
			base.OnRender( drawingContext );
			if( _allwRect != 0 ) {
				Pen pen = new Pen();
				// The band sits at element height minus _hRect, starting one unit left and
				// reaching one unit wider and taller than the strip.
				Rect rect = new Rect(	-1,
										AdornedElement.RenderSize.Height - _hRect, 
										AdornedElement.RenderSize.Width + 1, 
										_hRect + 1
									);
                // A zero or negative width skips both the band and the scale.
                if( AdornedElement.RenderSize.Width <= 0 ) {
                    return;
                }
				pen.Thickness = 0.1;
				pen.Brush = Brushes.Black;
				LinearGradientBrush grad = new LinearGradientBrush();
				// StartPoint (0,1) to EndPoint (0,0) runs the gradient vertically, Gainsboro at
				// both edges and AliceBlue in the middle.
				grad.StartPoint = new Point( 0, 1 );
				grad.EndPoint	= new Point( 0, 0 );
				grad.GradientStops.Add( new GradientStop( Colors.Gainsboro, 0 ) );
				grad.GradientStops.Add( new GradientStop( Colors.AliceBlue, 0.5 ) );
				grad.GradientStops.Add( new GradientStop( Colors.Gainsboro, 1 ) );
				drawingContext.DrawRectangle( grad, pen, rect );
				drawXScale = new DrawXScale( drawingContext, _offset, _startData, _endData, _defstartData, _defendData, _allwRect, _viewRect );
				drawXScale.DrawScaleInfo();
			}
		}
        public void SetScaleData(double offset, DateTime zoomstartData, DateTime zoomendData, DateTime defstartData, DateTime defendData, double allwRect, Rect viewRect) {
			_startData		= zoomstartData;
			_endData		= zoomendData;
			_defstartData	= defstartData;
			_defendData		= defendData;
			_offset			= offset;
			_viewRect		= viewRect;
			_allwRect		= allwRect;
		}
	}
}
