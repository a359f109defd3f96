/*
 * Draws a graph's time axis: labels showing date and time, and vertical grid lines. Ticks are
 * placed at a regular time step across the full scrollable width _allRect, and each is drawn only
 * where it falls inside the visible area _viewRect shifted by _offset. Each public draw call first
 * runs DataConvert. That picks a rounded time step from the zoomed span and snaps the first tick
 * time down from the default start. It then converts the first tick time and the step into widths
 * through CalcScaleFunc, and halves or doubles the step to keep the ticks spaced in pixels.
 * GetDispFirstPos reuses the fields set by the last DataConvert, so it belongs after one of the
 * draw calls.
 */
#region using句
using System;
using System.Windows.Media;
using System.Windows;
using System.Globalization;
#endregion

namespace Sprinkler
{
    /// <summary>
    /// X軸の描画クラス
    /// </summary>
    public class DrawXScale
    {
        private DrawingContext _dc;                                 // レンダリングコンテキストへのアクセスを提供する
        private const int DefMinTimeInterval    = 600;             // X軸最小時間分の幅
        private const int DefMinRectInterval    = 100;             // X軸最小箇所分の幅
        private const int DefMaxTextHeight      = 30;              // X軸テキストの最大高さ
        private const int DefMaxTextWidth       = 100;             // X軸テキストの最大幅
        private const int DefMinSplit            = 5;              // X軸の位置分割数
        /// <summary>
        /// Labels are drawn this far left of their tick. The same value narrows the range in which
        /// labels are drawn at all.
        /// </summary>
        private const int DefTextBlockMargin    = 20 * 2;

        private double _allRect;                                    // 最大幅
        private double _offset;                                     // ズームオフセット

        private SolidColorBrush _lineBrush = Brushes.Black;        // X軸線の色
        private Rect _viewRect;                                     // グラフ枠の大きさ

        private DateTime _startTime;                                // グラフの開始時間
        private DateTime _endTime;                                  // グラフの終了時間
        private DateTime _defstartTime;                             // デフォルトグラフの開始時間
        private DateTime _defendTime;                               // デフォルトグラフの終了時間

        /// <summary> 表示する最初の位置 </summary>
        private double _dispFirstPos;                               
        /// <summary> 表示する最初の時間 </summary>
        private DateTime _dispFirstTime;
        /// <summary> X軸の間隔 </summary>
        private double _rectInterval;
        /// <summary> X軸の時間の間隔 </summary>
        private TimeSpan _timeInterval;
        /// <summary> X軸の時間の間隔 </summary>
        private TimeSpan _alldefTime;

        // 座標計算
        private CalcScaleFunc _calcScaleFunc;

        /// <summary>
        /// _alldefTime is the whole default span and is the denominator of every time-to-width
        /// conversion. The zoom start and end only choose the time step; positions are always
        /// measured from the default start.
        /// </summary>
        public DrawXScale(DrawingContext dc, double offset,
           DateTime zoomstartData, DateTime zoomendData, DateTime defstartData, DateTime defendData, double allRect, Rect viewRect)
        {
            _dc = dc;
            _calcScaleFunc = new CalcScaleFunc();
            _offset = offset;
            _startTime = zoomstartData;
            _endTime = zoomendData;

            _allRect = allRect;
            _alldefTime = defendData - defstartData;
            _viewRect = viewRect;
            _defstartTime = defstartData;
            _defendTime = defendData;
        }

        /// <summary>
        /// X軸目盛情報の書き込み
        /// </summary>
        public void DrawScaleInfo()
        {
            double pos                  = 0;
            DateTime time;

            DataConvert();
            pos     = _dispFirstPos;
            time    = _dispFirstTime;
            while(pos < _allRect)
            {
                // Positions are on the full-width scale, and adding _offset turns one into a
                // screen x, so the visible range runs from -_offset to -_offset + width. Labels
                // use a narrower window because each sits DefTextBlockMargin left of its tick.
                // With _offset -200 and width 800, a label is drawn only for 230 < pos < 940, at x
                // = pos - 240.
                if ((-_offset + DefTextBlockMargin - 10 < pos) &&
                    (pos < -_offset + _viewRect.Width - DefTextBlockMargin - 20))
                {
                    DrawOneScaleInfo(pos, _offset, time);
                }

                pos     += _rectInterval;
                // The time advances in step with pos, so each label shows the time of its own
                // tick.
                time    = time.Add(_timeInterval);
            }
        }

        /// <summary>
        /// X軸目盛線情報の書き込み
        /// </summary>
        public void DrawScaleLineInfo(SolidColorBrush lineBrush)
        {
            double pos = 0;

            _lineBrush = lineBrush;
            DataConvert();
            pos     = _dispFirstPos;

            while(pos < _allRect)
            {
                // Lines use the plain visible window with no margins, and pos is truncated to int
                // before the offset is added.
                if ((-_offset < pos) && (pos < -_offset + _viewRect.Width))
                {
                    DrawOneScaleLineInfo((int)pos, _offset);
                }

                pos     += _rectInterval;
            }
        }

        /// <summary>
        /// X軸目盛初期位置取得
        /// </summary>
        public int GetDispFirstPos()
        {
            // DataConvert is not called here, so _dispFirstPos and _rectInterval come from the
            // last draw call. The result is the screen x of the first tick strictly inside the
            // visible window, or 0 when there is none.
            double pos = 0;

            pos = _dispFirstPos;
            while(pos < _allRect)
            {
                if ((-(_offset) < pos) && (pos < -(_offset) + _viewRect.Width))
                {
                    return (int)(pos + (_offset));
                }

                pos     += _rectInterval;
            }

            return 0;
        }

        /// <summary>
        /// 各値の計算
        /// </summary>
        private void DataConvert()
        {
            // The step and first time feed CalcDispFirstPos. CalcDispRectInterval runs last and
            // may change _timeInterval, which DrawScaleInfo then uses, while the first tick's time
            // and position stay as computed from the earlier step.
            CalcDataInterval();                                     // 経過時間の幅算出
            CalcDispFirstPos();                                     // 表示最初の位置算出
            CalcDispRectInterval();                                 // 箇所間の幅算出
        }

        /// <summary>
        /// 経過時間の幅計算処理
        /// </summary>
        private void CalcDataInterval()
        {
            //最小表示間隔を設定
            double dataInterval     = Math.Abs(_endTime.Subtract(_startTime).Ticks) / DefMinSplit;
            
            long ldataInterval      = 0;
            int intMinDigit = 1;
            bool bRet       = false;

            // A fifth of the zoomed span, truncated to whole seconds (10^7 ticks each), so that
            // about five ticks cover the span.
            ldataInterval= (int)((dataInterval) / Math.Pow(10, 7));

            // Each pass tries steps of 1, 2, 5, 10, 20, 30, 60 and 120 units and takes the first
            // one strictly above the value. The unit starts at one second and is multiplied by 60
            // whenever nothing fits, for at most five passes. Example: a one-hour span gives 720
            // s; with unit 1 nothing fits, and with unit 60 the first fit is 20 × 60 = 1200 s. A
            // value of 0 becomes 1 s.
            for (int i = 0; i < DefMinSplit; i++)
            {
                if (ldataInterval < intMinDigit)
                {
                    //指定桁数*１
                    ldataInterval   = intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 2 * intMinDigit)
                {
                    //指定桁数*２
                    ldataInterval   = 2 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 5 * intMinDigit)
                {
                    //指定桁数*５
                    ldataInterval   = 5 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 10 * intMinDigit)
                {
                    //指定桁数*１０
                    ldataInterval   = 10 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 20 * intMinDigit)
                {
                    //指定桁数*２０
                    ldataInterval   = 20 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 30 * intMinDigit)
                {
                    //指定桁数*３０秒
                    ldataInterval   = 30 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 60 * intMinDigit)
                {
                    //指定桁数*１分
                    ldataInterval   = 60 * intMinDigit;
                    bRet            = true;
                }
                else if (ldataInterval < 120 * intMinDigit)
                {
                    //指定桁数*２分
                    ldataInterval   = 120 * intMinDigit;
                    bRet            = true;
                }

                if (bRet)
                {
                    break;
                }
 
                intMinDigit *= 60;
            }

            _timeInterval   = new TimeSpan((long)(ldataInterval * Math.Pow(10, 7)));

            // Floors the default start to a multiple of the step in ticks. The step is non-zero
            // here, so the division is defined. Example: with a 1200 s step, a start at 10:07:30
            // becomes 10:00:00.
            long lfirstTime = _defstartTime.Ticks / _timeInterval.Ticks * _timeInterval.Ticks;

            // Seconds, rounded down to whole ten minutes, then back to ticks.
            lfirstTime = (long)(lfirstTime / Math.Pow(10, 7));
            lfirstTime = lfirstTime / Define.TM_10MINUTES * Define.TM_10MINUTES;
            lfirstTime = (long)(lfirstTime * Math.Pow(10, 7));

            _dispFirstTime  = new DateTime(lfirstTime);
        }

        /// <summary>
        /// X軸目盛線情報の書き込み処理
        /// </summary>
        private void DrawOneScaleInfo(double pos, double offset, DateTime time)
        {
            string _time;

            // The label is the short date, a space, and the long time, formatted in the current
            // culture and set in 12-point Verdana, clipped to 100 by 30, and drawn 5 units from
            // the top.
            _time = time.ToShortDateString() + " " + time.ToLongTimeString();
            FormattedText ps = new FormattedText(_time,
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Black);

            ps.MaxTextWidth     = DefMaxTextWidth;
            ps.MaxTextHeight    = DefMaxTextHeight;
            _dc.DrawText(ps, new Point((pos + offset) - DefTextBlockMargin, 5));
        }

        /// <summary>
        /// X軸目盛線情報の座標描画処理
        /// </summary>
        private void DrawOneScaleLineInfo(int pos, double offset)
        {
            // A 1-wide vertical line spanning the full view height at the tick's screen x.
            Pen wp = new Pen(_lineBrush, 1);
            Point ws = new Point(pos + offset, 0); 
            Point we = new Point(pos + offset, _viewRect.Height);
            _dc.DrawLine(wp, ws, we);
        }

        /// <summary>
        /// 表示初めの位置計算処理
        /// </summary>
        private void CalcDispFirstPos()
        {
            // The first tick's time, measured from the default start, converted to a position on
            // the full-width scale.
            _dispFirstPos = _calcScaleFunc.ConvertScaleToRect(_dispFirstTime.Subtract(_defstartTime).Ticks, _alldefTime.Ticks, _allRect);
        }

        /// <summary>
        /// 目盛線箇所間幅計算処理
        /// </summary>
        private void CalcDispRectInterval()
        {
            _rectInterval = _calcScaleFunc.ConvertScaleToRect(_timeInterval.Ticks, _alldefTime.Ticks, _allRect);

            // Halves the step while its width is at least 250 (2.5 × 100) and the halved step
            // stays above 10 s. The next loop doubles it while it is narrower than 100 and the
            // doubled step is above 10 s. Example: 1200 s at width 600 halves to 600 s at 300,
            // then to 300 s at 150, and stops.
            while (_rectInterval >= DefMinRectInterval * 2.5)
            {
                TimeSpan ret    = _timeInterval.Subtract(new TimeSpan(_timeInterval.Ticks / 2));

                if (ret.CompareTo(new TimeSpan(0, 0, 10)) > 0)
                {
                    _rectInterval   /= 2;
                    _timeInterval   = ret;
                }
                else
                {
                    break;
                }
            }

            while (_rectInterval < DefMinRectInterval)
            {
                TimeSpan ret1    = _timeInterval.Add(new TimeSpan(_timeInterval.Ticks));

                if (ret1.CompareTo(new TimeSpan(0, 0, 10)) > 0)
                {
                    _rectInterval   *= 2;
                    _timeInterval   = ret1;
                }
                else
                {
                    break;
                }
            }

            // The width is recomputed from whatever step Make10minTimeSpan returns rather than
            // kept from the loops.
            _timeInterval = MySprinklerUty.Make10minTimeSpan(_timeInterval.TotalSeconds);
            _rectInterval = _calcScaleFunc.ConvertScaleToRect(_timeInterval.Ticks, _alldefTime.Ticks, _allRect);
        }

        /// <summary>
        /// 調整値の計算
        /// </summary>
        private double CalcAdjustData(double data, double dataInterval)
        {
            // Searches for the digit with 10^digit ≤ |dataInterval| < 10^(digit+1), for digit from
            // -5 to 4. Once found, |data| is truncated to five decimals, rounded by CalcData at
            // four digits, and given back its sign. If no digit matches, data is returned
            // unchanged.
            double tmpValue = -5;       // 最小5桁まで
            int digit       = -5;
            double ret      = data;

            double pow = Math.Pow(10, Math.Abs(tmpValue));

            //digitには間隔の桁数の値を入れる
            for (; digit < DefMinSplit; digit++)
            {
                if (Math.Pow(10, digit) <= Math.Abs(dataInterval) && 
                    Math.Abs(dataInterval) < Math.Pow(10, digit + 1))
                {
                    if (Math.Abs(dataInterval) != Math.Pow(10, digit + 1))
                    {
                        ret = CalcData(Math.Floor(Math.Abs(ret) * pow) / pow, (int)Math.Abs(tmpValue) - 1);
                    }

                    if (data < 0)
                    {
                        ret = -ret;
                    }

                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// 計算処理
        /// </summary>
        private double CalcData(double data, int digit)
        {
            double ret;
            double dTmp;
            int iDigit;
            // 桁を抽出
            dTmp = (int)Math.Abs(data) * Math.Pow(10, digit) / Math.Pow(10, digit);
            // 桁数によって符号を変える
            if (digit >= 0)
            {
                iDigit = -digit;
            }
            else
            {
                iDigit = Math.Abs(digit);
            }

            if (0 <= dTmp && dTmp < 4)
            {
                ret = Math.Floor(Math.Abs(data) * Math.Pow(10, digit)) / Math.Pow(10, digit);
            }
            else if (4 <= dTmp && dTmp < 7)
            {
                ret = Math.Floor(Math.Abs(data) * Math.Pow(10, digit)) / Math.Pow(10, digit) + Math.Pow(10, iDigit) * 0.5;
            }
            else
            {
                ret = Math.Floor(Math.Abs(data) * Math.Pow(10, digit)) / Math.Pow(10, digit) + Math.Pow(10, iDigit);
            }

            return ret;
        }
    }
}
