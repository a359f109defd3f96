/*
 * Draws the tick labels and horizontal grid lines of a vertical value scale onto a DrawingContext.
 * The constructor fixes the zoomed range, the defined range, the total drawing height and the view
 * area. DataConvert derives, in order, a rounded data step, the first tick's value and pixel
 * position, and a pixel spacing brought to between 80 and 160 with the data step scaled alongside.
 * It then snaps the first tick to a multiple of the step. DrawScaleInfo, which first widens a
 * zero-width zoom range, and DrawScaleLineInfo each rerun that chain and walk upward one step at a
 * time, skipping positions outside a band inside the view. GetDispFirstPos reuses the fields left
 * by the last run, and the brush given to DrawScaleLineInfo also colours later labels.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Sprinkler
{
    public class DrawYScale
    {
        #region 固定項目定義

        // 有効桁数
        private const int DefSigFigNum = 4;
        // 有効桁数
        private const int DefSigFigDigit = 1;
        // 最小目盛り数
        private const int DefMinSplit = 5;
        // 目盛り値の高さ
        private const int DefMaxTextHeight = 80;

        #endregion

        #region フィールド

        /// <summary>
        /// Passed in by the caller and never closed here; every label and line is drawn into it.
        /// </summary>
        private DrawingContext _dc;
        // 画像位置補正値
        private double _offset;
        // 全体画像サイズ
        private double _allRect;
        // 画像エリア
        private Rect _viewRect;
        // 表示範囲のデータ値
        private double _allData;
        /// <summary>
        /// Zoomed range from the constructor; CalcRange may widen it, and only its span is used, to
        /// size the data step.
        /// </summary>
        private double _startData;
        private double _endData;
        // 定義されているデータ値
        private double _defstartData;
        /// <summary>
        /// Defined range; the first tick value comes from _defstartData, and pixel positions are
        /// measured from _defendData.
        /// </summary>
        private double _defendData;
        // 表示目盛り開始位置
        private double _dispFirstPos;
        // 表示目盛り開始データ値
        private double _dispFirstData;
        // 表示目盛り最終データ値
        private double _dispLastData;
        // 目盛り画像間隔
        private double _rectInterval;
        // 目盛りデータ間隔
        private double _dataInterval;
        // 定義されている全体データ値
        private double _alldefData;

        // 表示データ
        // Kind=0 整数値、Kind=1 小数点１位
        private int _scaleKind;

        // 計算用
        private CalcScaleFunc _calcScaleFunc;

        // 表示有無
        private bool _isCheckedDisp = true;

        // ライン用
        private SolidColorBrush _lineBrush = Brushes.Black;

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dc">DrawingContext</param>
        /// <param name="offset">画像表示時の補正値 (+方向=下へ)</param>
        /// <param name="zoomstartData">(必須) ズーム Yの値の範囲 開始 (このデータは必ず含む。もし、All領域と同じ場合は 0 を指定)</param>
        /// <param name="zoomendData">(必須) ズーム Yの値の範囲 終了 (このデータは必ず含む。もし、All領域と同じ場合は 0 を指定)</param>
        /// <param name="defstartData">(必須) Yの値の範囲 開始 (このデータは必ず含む。)</param>
        /// <param name="defendData">(必須) Yの値の範囲 終了 (このデータは必ず含む。)</param>
        /// <param name="allRect">(必須) ズーム Yの値の全体領域の高さ (APIで取得 or ITEM001の予想実績の時は直折れ線数 +1 を指定)</param>
        /// <param name="viewRect">(必須) 画像情報 (幅、高さ、上下左右の空き)</param>
        public DrawYScale(DrawingContext dc, double offset
            , double zoomstartData, double zoomendData
            , double defstartData, double defendData
            , double allRect, Rect viewRect)
        {
            _dc = dc;
            _calcScaleFunc = new CalcScaleFunc();
            _offset = offset;
            // The zoom values are stored as given; a zero-width range is widened only later, by
            // CalcRange.
            _startData = zoomstartData;
            _endData = zoomendData;
            _allRect = allRect;
            // Absolute span, so the defined ends may come in either order; it is passed with
            // _allRect to every CalcScaleFunc conversion.
            _alldefData = Math.Abs(defendData - defstartData);
            _viewRect = viewRect;
            _defstartData = defstartData;
            _defendData = defendData;
        }

        /// <summary>
        /// Yスケール情報を表示
        /// </summary>
        public void DrawScaleInfo()
        {
            double dispPosSingleValue = 0;

            // 表示範囲とその他の情報をもとに計算する
            CalcRange();
            // 表示するデータ値取得
            DataConvert();

            // Starts at the first tick and moves up the view: each step subtracts _rectInterval
            // from the position and adds _dataInterval to the value.
            dispPosSingleValue = _dispFirstPos;
            double tempData = _dispFirstData;


            // The walk only ends because the position shrinks every step, so it runs only with
            // positive intervals.
            if (_rectInterval > 0 && _dataInterval > 0)
            {
                while (dispPosSingleValue > 0.0)
                {
                    // Keeps ticks inside the view after shifting by _offset: pos + offset must lie
                    // strictly between 5 and Height − 10, so with offset 0 and Height 300 only
                    // positions above 5 and below 290 are drawn.
                    if (-_offset + 5 < dispPosSingleValue &&
                        dispPosSingleValue < (-_offset + _viewRect.Height - 10))
                    {
                        DrawOneScaleInfo((int)dispPosSingleValue, _offset, tempData);
                    }

                    dispPosSingleValue -= _rectInterval;
                    tempData = tempData + _dataInterval;
                }
            }
        }

        /// <summary>
        /// Yスケール線表示
        /// </summary>
        /// <param name="lineBrush"></param>
        public void DrawScaleLineInfo(SolidColorBrush lineBrush)
        {
            double dispPosSingleValue = 0;

            // Kept on the instance, so labels drawn later by DrawScaleInfo use the same brush.
            _lineBrush = lineBrush;
            
            // 表示するデータ値取得
            DataConvert();

            // Unlike DrawScaleInfo, CalcRange is not run first here, so a zero-width zoom range is
            // not widened before DataConvert.
            dispPosSingleValue = _dispFirstPos;

            // Only the pixel spacing is checked, since no values are produced.
            if (_rectInterval > 0)
            {
                while (dispPosSingleValue > 0.0)
                {
                    if (-_offset + 5 < dispPosSingleValue &&
                        dispPosSingleValue < (-_offset + _viewRect.Height - 10))
                    {
                        DrawOneScaleLineInfo((int)dispPosSingleValue, _offset);
                    }

                    dispPosSingleValue -= _rectInterval;
                }
            }
        }

        /// <summary>
        /// 表示種別を保存
        /// </summary>
        /// <param name="scaleKind">表示種別</param>
        public void SetScaleKind(int scaleKind)
        {
            // 1 shows one decimal place; any other value shows the truncated integer.
            _scaleKind = scaleKind;
        }

        /// <summary>
        /// 表示有無
        /// </summary>
        /// <param name="isCheckedDisp">true=表示、false=非表示</param>
        public void SetIsCheckedDisp(bool isCheckedDisp)
        {
            // When false, labels are still drawn, but in white; grid lines are unaffected.
            _isCheckedDisp = isCheckedDisp;
        }

        /// <summary>
        /// Returns the last in-band tick visited, which is the topmost one because the walk moves
        /// upward. It returns 0 if no tick qualifies or if no DataConvert has run yet, since
        /// _rectInterval is then still 0.
        /// </summary>
        public int GetDispFirstPos()
        {
            double dispPosSingleValue = 0;
            int ret = 0;

            dispPosSingleValue = _dispFirstPos;

            if (_rectInterval > 0)
            {
                while (dispPosSingleValue > 0.0)
                {
                    if (-_offset + 5 < dispPosSingleValue &&
                        dispPosSingleValue < (-_offset + _viewRect.Height - 10))
                    {
                        ret = (int)dispPosSingleValue;
                    }

                    dispPosSingleValue -= _rectInterval;
                }
            }
            return ret;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 表示データ取得
        /// </summary>
        private void DataConvert()
        {
            // 画像６５ピクセル毎に 目盛りスケール値
            // 画像１２５ピクセル毎に 目盛りスケール値
            CalcDataInterval();

            // 表示目盛り開始位置を計算する
            CalcDispFirstPos();

            // 表示エリアによる 表示目盛り画像間隔を計算する
            // 表示エリア　　1250  時は、125 ピクセル毎
            // 表示エリア　　2000  時は、200 ピクセル毎
            CalcDispRectInterval();

            // 表示目盛り開始位置を再計算する
            CalcAdjustFirstData();
        }

        /// <summary>
        /// 画像６５ピクセル毎の 目盛りスケール値
        /// 画像１２５ピクセル毎の 目盛りスケール値
        /// </summary>
        private void CalcDataInterval()
        {
            // 任意の範囲の1スケール
            double dbChkExp = -1.0;
            // One fifth of the zoom span is the starting step; for example, a span of 30 gives 6.
            double scaleListData = Math.Abs(_endData - _startData) / DefMinSplit;

            // A fifth-span up to 0.1 (a zoom span of 0.5 or less) fixes the step at 0.1.
            if (scaleListData <= Math.Pow(10.0, dbChkExp))
            {
                _dataInterval = 0.1;
            }
            else
            {
                // The loop only tries exponents −1 and 0, covering 0.1 to under 10; a fifth-span
                // of 10 or more matches neither and keeps this step of 2 without the multiple-of-5
                // pass.
                _dataInterval = 2;
                for (; dbChkExp < 1.0; dbChkExp++)
                {
                    if (Math.Pow(10.0, dbChkExp) <= scaleListData &&
                        scaleListData < Math.Pow(10.0, dbChkExp + 1.0))
                    {
                        // Within a decade the step is a half, one or two tenths of the decade's
                        // base: 6 gives 2, 3 gives 0.5, and 0.5 gives 0.1.
                        if (scaleListData < Math.Pow(10.0, dbChkExp) * 4)
                        {
                            _dataInterval = Math.Pow(10.0, dbChkExp - 1.0) * 5.0;
                        }
                        else if (scaleListData < Math.Pow(10.0, dbChkExp) * 6)
                        {
                            _dataInterval = Math.Pow(10.0, dbChkExp - 1.0) * 10;
                        }
                        else
                        {
                            _dataInterval = Math.Pow(10.0, dbChkExp - 1.0) * 20;
                        }
                        // 目盛り間隔を５の倍数に揃える
                        for (int i_dataloop = 0; i_dataloop < 10; i_dataloop++)
                        {
                            // Only the integer part is tested, so steps under 1 such as 0.5 pass
                            // unchanged, while 1 and 2 are raised by ones to 5; ten passes cover
                            // every step this method produces.
                            if ((int)_dataInterval % 5 != 0)
                            {
                                _dataInterval += 1;
                            }
                        }
                        break;
                    }
                }
            }

            // Both defined ends are rounded by CalcAdjustData; for example, 12.345678 becomes
            // 12.3457.
            _dispFirstData = CalcAdjustData(_defstartData, _dataInterval);
            _dispLastData = CalcAdjustData(_defendData, _dataInterval);
        }

        /// <summary>
        /// スケール情報を１件表示
        /// </summary>
        /// <param name="pos">スケール位置</param>
        /// <param name="offset">Yスケール上下のオフセット</param>
        /// <param name="data">スケールデータ値</param>
        private void DrawOneScaleInfo(int pos, double offset, double data)
        {
            string sdata = "";

            // データが範囲外の場合は処理を抜ける。
            if (data < 0)
            {
                return;
            }

            // An earlier return skips negative values, such as the −20 tick CalcAdjustFirstData
            // gives for a range starting at 0 with step 20. Kind 1 shows one decimal (12.5);
            // otherwise the value is truncated toward zero, so 12.9 shows 12.
            if (_scaleKind == 1)
            {
                sdata = string.Format("{0:f1}", data);
            }
            else
            {
                sdata = string.Format("{0:d}", (int)data);
            }

            Brush brush = _lineBrush;
            if (!_isCheckedDisp)
            {
                brush = Brushes.White;
            }

            FormattedText ft = new FormattedText(sdata, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("メイリオ"), 12, brush);

            // 実測値スケール高さを追加
            double diffHeight = 10;

            ft.MaxTextWidth = 70;
            ft.MaxTextHeight = 40;

            // Text starts 10 px from the left and 10 px above the tick's shifted position (pos +
            // offset).
            _dc.DrawText(ft, new Point(10, pos + offset - diffHeight));
        }

        /// <summary>
        /// スケールのライン１件表示
        /// </summary>
        /// <param name="pos">スケール位置</param>
        /// <param name="offset">Yスケール上下のオフセット</param>
        private void DrawOneScaleLineInfo(int pos, double offset)
        {
            // 太さ１ドット
            Pen pen = new Pen(_lineBrush, 1);

            // 横線
            Point pt0 = new Point(0, pos + offset);
            // Spans the full view width at the same shifted y the label uses.
            Point pt1 = new Point(_viewRect.Width, pos + offset);
            _dc.DrawLine(pen, pt0, pt1);
        }

        /// <summary>
        /// 表示目盛り開始位置を計算する
        /// </summary>
        private void CalcDispFirstPos()
        {
            // Measured from _defendData, so positions count from that end of the defined range;
            // the conversion also takes the total defined span and _allRect.
            _dispFirstPos = _calcScaleFunc.ConvertScaleToRect(Math.Abs(_dispFirstData - _defendData), _alldefData, _allRect);
        }

        /// <summary>
        /// 表示目盛り画像間隔を計算する
        /// </summary>
        private void CalcDispRectInterval()
        {
            double saveInterval = 0;
            double saveData = 0;
            int nLoopCount = 1;

            // Starting pixel spacing for one data step.
            _rectInterval = _calcScaleFunc.ConvertScaleToRect(_dataInterval, _alldefData, _allRect);

            saveInterval = _rectInterval;
            saveData = _dataInterval;

            // 小さい時
            while (_rectInterval < DefMaxTextHeight)
            {
                // Multiplies both spacings by 2, then 4, 6 and so on, until the pixel one reaches
                // 80; 25 px for a step of 5 gives 50, then 100 px for a step of 20, ending under
                // 160 px.
                _rectInterval = saveInterval * nLoopCount * 2;
                _dataInterval = saveData * nLoopCount * 2;

                if (_rectInterval >= DefMaxTextHeight)
                {
                    break;
                }
                nLoopCount++;
            }

            // 大き過ぎる時
            while (_rectInterval / 2 > DefMaxTextHeight)
            {
                // Reached only when the starting spacing was over 160. It divides by 2, 4, 6 and
                // so on; 400 px becomes 200, then 100, and the loop stops because 100/2 is no
                // longer above 80, leaving the data step divided by 4.
                _rectInterval = saveInterval / (nLoopCount * 2);
                _dataInterval = saveData / (nLoopCount * 2);
                if (_rectInterval <= DefMaxTextHeight)
                {
                    break;
                }
                nLoopCount++;
            }
      }

        /// <summary>
        /// 表示目盛り開始位置を再計算する
        /// </summary>
        private double CalcAdjustData(double data, double dataInterval)
        {
            // With no matching decade, that is a step of 0 or one outside 0.00001 to under 100000,
            // data is returned unchanged.
            double retData = data;
            double dbDigit = -5.0;
            int nDigit = -5;
            // 10^5, so the magnitude is first truncated to five decimals.
            double temp = Math.Pow(10, Math.Abs(dbDigit));

            for (; nDigit < 5; nDigit++)
            {
                if (Math.Pow(10.0, nDigit) <= Math.Abs(dataInterval) &&
                    Math.Abs(dataInterval) < Math.Pow(10.0, nDigit + 1))
                {
                    if (Math.Abs(dataInterval) != Math.Pow(10, nDigit + 1))
                    {
                        // Rounds the magnitude; 12.345678 becomes 12.34567 and then, through
                        // CalcData with digit 4, 12.3457, while 5.5 becomes 5.50005 and 2.5 stays
                        // 2.5.
                        retData = CalcData(Math.Floor(Math.Abs(retData) * temp) / temp, (int)Math.Abs(dbDigit) - 1);
                    }
                    // The sign is restored from the original data.
                    if (data < 0)
                    {
                        retData = -retData;
                    }
                    break;
                }
            }
            return retData;
        }

        /// <summary>
        /// 計算後の切り捨て、切り上げする
        /// </summary>
        /// <param name="data">スケール値</param>
        /// <param name="digit">切り捨て位置</param>
        /// <returns></returns>
        private double CalcData(double data, int digit)
        {
            // Multiplying and dividing by the same power cancels, so this is the integer part of
            // |data|, which alone chooses the branch below.
            double dbRemain = (int)Math.Abs(data) * Math.Pow(10.0, digit) / Math.Pow(10.0, digit);
            int nNeg;

            if (digit >= 0)
            {
                // For the digit 4 that CalcAdjustData passes, nNeg is −4, making 10^nNeg equal
                // 0.0001.
                nNeg = digit * -1;
            }
            else
            {
                nNeg = Math.Abs(digit);
            }

            // Integer part 0–3: plain truncation to digit decimals; 4–6 add half a unit in that
            // place; 7 and above add a full unit.
            if (0 <= dbRemain && dbRemain < 4)
            {
                dbRemain = Math.Floor(Math.Abs(data) * Math.Pow(10.0, digit)) / Math.Pow(10, digit);
            }
            else if (4 <= dbRemain && dbRemain < 7)
            {
                dbRemain = Math.Floor(Math.Abs(data) * Math.Pow(10.0, digit)) / Math.Pow(10, digit) + Math.Pow(10, nNeg) * 0.5;
            }
            else
            {
                dbRemain = Math.Floor(Math.Abs(data) * Math.Pow(10.0, digit)) / Math.Pow(10, digit) + Math.Pow(10, nNeg);
            }
            return dbRemain;
        }

        /// <summary>
        /// 表示目盛り開始位置を再計算する
        /// </summary>
        private void CalcAdjustFirstData()
        {
            // 小数点第４位で丸める
            double tempDispFirstData = _dispFirstData * Math.Pow(10, DefSigFigNum);
            // Both values are scaled by 10^4 so the modulo below works on integers; a step under
            // 0.0001 truncates to 0 and skips the adjustment.
            double tempInterval = _dataInterval * Math.Pow(10, DefSigFigNum);

            if ((int)tempInterval != 0)
            {
                // Rounds the magnitude down to a multiple of the step; 13 with step 5 gives 130000
                // − 130000 % 50000 = 100000, that is 10.
                double tempData = (int)(Math.Abs(tempDispFirstData) - (int)Math.Abs(tempDispFirstData) % (int)tempInterval);
                if (_dispFirstData < 0)
                {
                    tempData = -tempData;
                }
                // 表示位置は最大+1する
                if (tempData == tempDispFirstData)
                {
                    // A value already on a multiple moves one step lower; 0 with step 20 becomes
                    // −20.
                    tempData = (int)(tempData - tempInterval);
                }
                // 有効桁数に戻す
                tempData = tempData / Math.Pow(10, DefSigFigNum);

                _dispFirstData = tempData;

                // The position is recomputed because the first tick value changed.
                CalcDispFirstPos();
            }
        }

        /// <summary>
        /// 表示範囲とその他の情報をもとに計算する
        /// </summary>
        private void CalcRange()
        {
            // A zero-width zoom range is widened by 10 on each side; 50..50 becomes 40..60, a
            // fifth-span of 4, which CalcDataInterval turns into a step of 5.
            if (_endData == _startData)
            {
                _startData = _startData - Math.Pow(10, Math.Abs(-1));
                _endData = _endData + Math.Pow(10, Math.Abs(-1));
            }
            _allData = Math.Abs(_endData - _startData);
        }

        #endregion
    }
}
