/*
 * Draws a y-axis scale as an adorner beside a graph element. The owner supplies range, offset and
 * size through SetScaleData, SetScaleKind and SetIsCheckedDisp. Each render paints a gradient
 * background, then hands the stored values to a new DrawYScale to draw the scale. Only
 * SetIsCheckedDisp requests a redraw; values from the other setters appear at the next render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace Sprinkler
{
    /*
     * 　グラフのY軸描き込みクラス
     */
    public class yScaleAdorner : Adorner
    {
        DrawYScale drawYScale;

        private Rect _viewRect;
        private string _unit;
        private double _allhRect;
        private double _offset;
        private double _startData;
        private double _endData;
        private double _defstartData;
        private double _defendData;
        private double _wRect;
        private bool _isCheckedDisp;
        private string _startFlag;

        public int _scaleKindFlag;

        public yScaleAdorner(UIElement adorneredElement, double wRect, string startFlag)
            : base(adorneredElement)
        {
            _offset = 0.0;
            _startData = 0.0;
            _endData = 0.0;
            _wRect = wRect;
            _startFlag = startFlag;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Nothing is drawn until SetScaleData supplies a non-zero allhRect, because the
            // constructor leaves it at 0.
            if (_allhRect != 0)
            {
                Pen penLine = new Pen();
                // Starting at -1 and adding 1 to the height makes the band cover from -1 down to
                // the element's full height. Its width is the wRect given to the constructor.
                Rect rect = new Rect(-1.0, -1.0, _wRect, AdornedElement.RenderSize.Height + 1.0);
                penLine.Thickness = 0.1;
                penLine.Brush = Brushes.Black;

                LinearGradientBrush lgb = new LinearGradientBrush();
                // The gradient runs horizontally from the right edge (offset 0) to the left edge
                // (offset 1). Both stop sets are symmetric, so the two edges share one colour and
                // the centre has another.
                lgb.StartPoint = new Point(1, 0);
                lgb.EndPoint = new Point(0, 0);
                // A startFlag of exactly "1" selects the Gainsboro/AliceBlue gradient. Any other
                // value, including null, selects the ARGB gradient below.
                if (_startFlag == "1")
                {
                    lgb.GradientStops.Add(new GradientStop(Colors.Gainsboro, 0.0));
                    lgb.GradientStops.Add(new GradientStop(Colors.AliceBlue, 0.5));
                    lgb.GradientStops.Add(new GradientStop(Colors.Gainsboro, 1.0));
                }
                else
                {
                    lgb.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 228, 149), 0.0));
                    lgb.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 244, 213), 0.5));
                    lgb.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 228, 149), 1.0));
                }
                drawingContext.DrawRectangle(lgb, penLine, rect);

                // A new DrawYScale is built on every render from the current fields, so no drawing
                // object carries over between renders.
                drawYScale = new DrawYScale(drawingContext, _offset, _startData, _endData, _defstartData, _defendData,
                    _allhRect, _viewRect);
                drawYScale.SetIsCheckedDisp(_isCheckedDisp);
                drawYScale.SetScaleKind(_scaleKindFlag);
                drawYScale.DrawScaleInfo();
            }
        }

        public void SetScaleData(string unit, double offset, double zoomstartData, double zoomendData,
            double defstartData, double defendData, double allhRect, Rect viewRect)
        {
            _unit = unit;
            _startData = zoomstartData;
            _endData = zoomendData;
            _defstartData = defstartData;
            _defendData = defendData;
            _offset = offset;
            _viewRect = viewRect;
            _allhRect = allhRect;

        }

        public void SetScaleKind(int scaleKind)
        {
            this._scaleKindFlag = scaleKind;
        }

        public void SetIsCheckedDisp(bool isCheckedDisp)
        {
            _isCheckedDisp = isCheckedDisp;
            this.InvalidateVisual();
        }
    }

}
