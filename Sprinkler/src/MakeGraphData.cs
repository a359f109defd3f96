/*
 * Loads recorded channel data and turns it into screen coordinates for a graph. XmlDataToBuf
 * gathers download records, either from one XML file or from the stored records for a remote. It
 * merges their per-channel times and values, and their start times and lengths, through
 * GraphPoint, then finds the value ranges, pads them and copies the Rh range to the matching
 * RemoteTimeData. The position methods then scale times to a rectangle's width and values to its
 * height using those ranges, so they need a completed load with a non-empty channel 0.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;
using System.IO;

namespace Sprinkler
{
    public class MakeGraphData
    {
        // drwing graph lines
        private List<List<DateTime>> _xBaseData;
        /// <summary>
        /// Times and values indexed [channel][point]; after a load, xData and yData refer to these
        /// same list objects.
        /// </summary>
        private List<List<double>> _yBaseData;

        // drwing graph red-rect
        private List<DateTime> _rhBaseData;
        /// <summary>
        /// _rhBaseData holds rectangle start times and _rhLenBaseData their lengths in seconds,
        /// matched by index.
        /// </summary>
        private List<int> _rhLenBaseData;

        public List<List<DateTime>> xData { get; set; }
        public List<List<double>> yData { get; set; }

        public List<DateTime> rhData { get; set; }
        public List<int> rhLenData { get; set; }

        public List<DateTime> SprTimeListData { get; set; }
        public List<int> SprTimeCountListData { get; set; }

        /// <summary>
        /// for test start bit
        /// </summary>
        public DateTime StartxData;
        public DateTime EndxData;
        public double StartyData;
        public double EndyData;

        public double gxZoomDataP;
        public double gyZoomDataP;
        public double HorizontalOffset;
        public double VerticalOffset;
        public double GraphPanelWidth;
        public double GraphPanelHeight;
        public bool IsCheckedDisp1;
        public bool IsCheckedDisp2;
        public bool IsCheckedDisp3;
        public bool IsZoomState;
        /// <summary>
        /// for test end bit
        /// </summary>
        public double GraphMinXInterval
        {
            // Returns the first loaded record's interval, or Define.DefRecInterval before any
            // record has loaded.
            get
            {
                if (_downloadDataInfoList.Count > 0)
                {
                    return _downloadDataInfoList[0].Interval;
                }
                else
                {
                    return Define.DefRecInterval;
                }
 
            }

        }

        // 3ch(温度・水位・湿度)
        public double MinYData { get; set; }
        public double MaxYData { get; set; }

        public DateTime MinXData { get; set; }
        public DateTime MaxXData { get; set; }
        
        public double MinYData_Rh { get; set; }
        public double MaxYData_Rh { get; set; }

        public SolidColorBrush GraphrhBackColor;

        private string _fileNameStr;
        private MyAppData myApp = new MyAppData();
        /// <summary>
        /// Channels 0 and 1 share the MinYData/MaxYData range, and channel 2 uses the _Rh range.
        /// </summary>
        private enum chID : int {TemprID = 0, GeoID = 1, RhID = 2};
        /// <summary>
        /// Records to merge; XmlDataToBuf either appends one record to this list or replaces the
        /// list with a remote's stored records.
        /// </summary>
        private List<DownLoadDataInfo> _downloadDataInfoList = new List<DownLoadDataInfo>();

        /// <summary>
        /// fileNameID selects the source in XmlDataToBuf: 1 reads one XML file, and 2 looks up
        /// stored records by the file's name part.
        /// </summary>
        public MakeGraphData(string fileNameStr,int fileNameID)
        {

            _fileNameStr = fileNameStr;
            DefConstructor();

            XmlDataToBuf(fileNameStr, fileNameID);
        }

        public MakeGraphData()
        {

            DefConstructor();
        }

        /// <summary>
        /// Creates one empty time list and one empty value list for each of the DefChCount
        /// channels, so the per-channel lists exist before any data loads.
        /// </summary>
        public void DefConstructor()
        {
            xData = new List<List<DateTime>>();
            yData = new List<List<double>>();
            _xBaseData = new List<List<DateTime>>();
            _yBaseData = new List<List<double>>();

            rhData = new List<DateTime>();
            _rhBaseData = new List<DateTime>();
            rhLenData = new List<int>();
            _rhLenBaseData = new List<int>();

            for (int i = 0; i < Define.DefChCount; i++)
            {
                List<DateTime> xD = new List<DateTime>();
                xData.Add(xD);
                List<double> yD = new List<double>();
                yData.Add(yD);

                List<DateTime> xB = new List<DateTime>();
                _xBaseData.Add(xB);
                List<double> yB = new List<double>();
                _yBaseData.Add(yB);

            }

            // zoom機能 off状態

            IsZoomState = false;
        }


        /// <summary>
        /// Xmlから情報の読み込み
        /// </summary>
        public void XmlDataToBuf(string fileNameStr, int opFlag)
        {
            // 最新データを読み込む
            if (opFlag == 1)
            {
                MyXmlSerializeFunc<DownLoadDataInfo> readP = new MyXmlSerializeFunc<DownLoadDataInfo>(fileNameStr);
                DownLoadDataInfo dP = readP.GetXMLObject() as DownLoadDataInfo;
                // A file that can't be read adds nothing, so the list holds no null entry.
                if (dP != null)
                {
                    _downloadDataInfoList.Add(dP);
                }
            }
            else if (opFlag == 2)
            {
                // リモートの過去データ情報を読み込む
                AllFileDataBase aData = AllFileDataBase.GetInstance();
                // Only the file-name part of the path is the lookup key, and the returned list
                // replaces any records held so far.
                _downloadDataInfoList = aData.GetOneRemoteDownloadDataFileInfo(Path.GetFileName(fileNameStr));
            }

            // With no record, or with a null first record, the method stops here and the lists
            // from DefConstructor stay empty; everything below reads its interval from that first
            // record.
            if(_downloadDataInfoList.Count == 0)
            {
                return;
            }

            if (_downloadDataInfoList[0] == null)
            {
                return;
            }

            List<List<List<DateTime>>> xP = new List<List<List<DateTime>>>();
            List<List<List<double>>> yP = new List<List<List<double>>>();
            List<List<DateTime>> sPr = new List<List<DateTime>>();
            List<List<int>> sPrLen = new List<List<int>>();
            foreach (var dP in _downloadDataInfoList)
            {
                // Records without value data are skipped as a whole, so xP, yP, sPr and sPrLen
                // stay aligned by index.
                if (dP.XmlDataToBuf_yData() != null)
                {
                    yP.Add(dP.XmlDataToBuf_yData());
                    xP.Add(dP.XmlDataToBuf_xData());
                    sPr.Add(dP.XmlDataToBuf_sprData());
                    sPrLen.Add(dP.XmlDataToBuf_sprLenData());
                }
            }

            // All three merges use the first record's interval.
            GraphPoint gPoint = new GraphPoint(_downloadDataInfoList[0].Interval);
            gPoint.MargeGraphPoint(xP, yP);
            _xBaseData = gPoint.xP_Marge;
            xData = _xBaseData;
            _yBaseData = gPoint.yP_Marge;
            yData = _yBaseData;

            GraphPoint grPoint = new GraphPoint(_downloadDataInfoList[0].Interval);
            grPoint.MargeGraphPointSprTime(sPr, sPrLen, _xBaseData);
            if (grPoint.SprTimeData_Marge != null)
            {
                SprTimeListData = grPoint.SprTimeData_Marge;
                SprTimeCountListData = grPoint.SprTimeCountData_Marge;
            }

            GraphPoint grObj = new GraphPoint(_downloadDataInfoList[0].Interval);
            grObj.MargeGraphPointRh(sPr, sPrLen, _xBaseData);
            _rhBaseData = grObj.rH_Marge;
            rhData = _rhBaseData;
            _rhLenBaseData = grObj.rHLen_Marge;
            rhLenData = _rhLenBaseData;

            // 最大・最小データ取得
            GetAllChMinData();
            GetAllChMaxData();
            GetRhChMinData(); // 湿度チャンネルの最小データ取得
            GetRhChMaxData(); // 湿度チャンネルの最大データ取得
            GetAllMinTimeData();
            GetAllMaxTimeData();

            SetLimitDataMargin();

            ConvertRhData();
        }

        /// <summary>
        /// グラフX位置情報(DateTime→double)
        /// </summary>
        public double[] MakeGraphXPosData(int chNum, Rect wRect)
        {
            List<double> xPos = new List<double>();
            CalcScaleFunc cCalc = new CalcScaleFunc();

            // Needs at least two points. Each time becomes (t - first).Ticks / 1000, using integer
            // division, and is scaled so that the first point sits at 0 and the last at the width.
            // Example: points at 0, 30 and 60 minutes on width 600 give 0, 300 and 600. Otherwise
            // the array is empty.
            if (_xBaseData[chNum].Count > 1 && wRect.Height > 0)
            {
                double ret = 0;
                for (int i = 0; i < _xBaseData[chNum].Count; i++)
                {
                    ret = cCalc.ConvertScaleToRect(_xBaseData[chNum][i].Subtract(_xBaseData[chNum][0]).Ticks / 1000, _xBaseData[chNum][_xBaseData[chNum].Count - 1].Subtract(_xBaseData[chNum][0]).Ticks / 1000, wRect.Width);
                    xPos.Add(ret);
                }
            }

            return xPos.ToArray();
        }

        /// <summary>
        /// グラフY位置情報(double→double)
        /// </summary>
        public double[] MakeGraphYPosData(int chNum, Rect wRect)
        {
            List<double> yPos = new List<double>();
            CalcScaleFunc cCalc = new CalcScaleFunc();
            
            double minData;
            double maxData;

            // Channels 0 and 1 use the shared range; any other channel uses the Rh range.
            if (chNum == 0 || chNum == 1)
            {
                minData = MinYData;
                maxData = MaxYData;
            }
            else
            {
                minData = MinYData_Rh;
                maxData = MaxYData_Rh;
            }

            // The result has two more entries than the data: a double.MaxValue marker comes first
            // and last, and any point that CheckLimitData rejects also becomes double.MaxValue.
            if (_yBaseData[chNum].Count > 0 && wRect.Height > 0)
            {
                double ret = 20;
                yPos.Add(double.MaxValue);
                for (int i = 0; i < _yBaseData[chNum].Count; i++)
                {
                    if (CheckLimitData(chNum, i))
                    {
                        // The distance from the minimum is scaled to the height and then flipped
                        // so that the minimum lies at the bottom. For min 10, max 30, height 200
                        // and value 25 this gives 15 * 200 / 20 = 150, so y = 50.
                        ret = cCalc.ConvertScaleToRect(Math.Abs(Convert.ToDouble(_yBaseData[chNum][i]) - minData), Math.Abs(maxData - minData), wRect.Height);
                        ret = wRect.Height - ret;
                    }
                    else
                    {
                        ret = double.MaxValue;
                    }
                    yPos.Add(ret);
                }
                yPos.Add(double.MaxValue);
            }

            return yPos.ToArray();
        }

        /// <summary>
        /// グラフX位置情報(DateTime→double)
        /// </summary>
        public List<double> MakeGraphRhPosData(Rect wRect)
        {
            List<double> yPos = new List<double>();
            CalcScaleFunc cCalc = new CalcScaleFunc();

            if (wRect.Height > 0)
            {
                double ret = 0;
                for (int i = 0; i < _rhBaseData.Count; i++)
                {
                    // Each start time is placed against channel 0's time span with the same scale
                    // as MakeGraphXPosData, so channel 0 must hold points whenever start times
                    // exist.
                    ret = cCalc.ConvertScaleToRect(_rhBaseData[i].Subtract(_xBaseData[0][0]).Ticks / 1000, _xBaseData[0][_xBaseData[0].Count - 1].Subtract(_xBaseData[0][0]).Ticks / 1000, wRect.Width);
                    yPos.Add(ret);
                }
            }

            return yPos;
        }

        /// <summary>
        /// Turns each length in seconds into a width on the same time scale and appends sPos[i]
        /// plus that width to ePos. ePos is not cleared first, and sPos must not be longer than the
        /// length list. Example: on a 60-minute span at width 600, 300 s becomes 50, so a start at
        /// 100 ends at 150.
        /// </summary>
        public void MakeGraphRhRectData(Rect wRect, List<double> sPos, ref List<double> ePos)
        {
            List<double> yPos = new List<double>();
            CalcScaleFunc cCalc = new CalcScaleFunc();

            if (wRect.Height > 0)
            {
                double ret = 0;
                for (int i = 0; i < _rhLenBaseData.Count; i++)
                {
                    TimeSpan ts = new TimeSpan(0, 0, _rhLenBaseData[i]);
                    ret = cCalc.ConvertScaleToRect(ts.Ticks / 1000, _xBaseData[0][_xBaseData[0].Count - 1].Subtract(_xBaseData[0][0]).Ticks / 1000, wRect.Width);
                    yPos.Add(ret);
                }

                for (int i = 0; i < sPos.Count; i++)
                {
                    ePos.Add((sPos[i] + yPos[i]));
                }
            }
        }

        private bool CheckLimitData(int chNum, int dNum)
        {
            if (chNum == 0 || chNum == 1)
            {
                // Channels 0 and 1 accept values from LOW_LIMIT to UP_LIMIT inclusive.
                if ((Define.LOW_LIMIT > _yBaseData[chNum][dNum]) || (Define.UP_LIMIT < _yBaseData[chNum][dNum]))
                {
                    return false;
                }
            }
            else
            {
                // Other channels are first converted to an int by RetHumidityRowData, then checked
                // against the Rh limits, also inclusive.
                RemoteTimeData rData = new RemoteTimeData();
                int rawRh = rData.RetHumidityRowData(_yBaseData[chNum][dNum]);
                if ((Define.LOW_RH_LIMIT > rawRh) || (Define.UP_RH_LIMIT < rawRh))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// graph data base variable set
        /// </summary>
        private void ConvertRhData()
        {
            int chNO = (int)chID.RhID;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                yData[chNO][i] = Convert.ToDouble(_yBaseData[chNO][i]);
            }
        }

        /// <summary>
        /// 全てのチャンネルの最小データを取得
        /// 但し(-9以下のデータは除く)
        /// </summary>
        private void GetAllChMinData()
        {
            // Channels 0 and 1 share one minimum, ignoring values below -9 as CheckLimitData does.
            // It stays double.MaxValue when no value qualifies, which SetLimitDataMargin detects.
            int chNO = (int)chID.TemprID;
            MinYData = double.MaxValue;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if ((Convert.ToDouble(_yBaseData[chNO][i]) < MinYData) && (Convert.ToDouble(_yBaseData[chNO][i]) >= Define.LOW_LIMIT))
                    MinYData = Convert.ToDouble(_yBaseData[chNO][i]);
            }

            chNO = (int)chID.GeoID;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if ((Convert.ToDouble(_yBaseData[chNO][i]) < MinYData) && (Convert.ToDouble(_yBaseData[chNO][i]) >= Define.LOW_LIMIT))
                    MinYData = Convert.ToDouble(_yBaseData[chNO][i]);
            }

        }

        /// <summary>
        /// 全てのチャンネルの最大データを取得
        /// 但し(+60以上のデータは除く)
        /// </summary>
        private void GetAllChMaxData()
        {
            // Mirrors the minimum search: only values at or below UP_LIMIT count, and
            // double.MinValue remains when none do.
            int chNO = (int)chID.TemprID;
            MaxYData = double.MinValue;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if ((Convert.ToDouble(_yBaseData[chNO][i]) > MaxYData) && (Convert.ToDouble(_yBaseData[chNO][i]) <= Define.UP_LIMIT))
                    MaxYData = Convert.ToDouble(_yBaseData[chNO][i]);
            }

            chNO = (int)chID.GeoID;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if ((Convert.ToDouble(_yBaseData[chNO][i]) > MaxYData) && (Convert.ToDouble(_yBaseData[chNO][i]) <= Define.UP_LIMIT))
                    MaxYData = Convert.ToDouble(_yBaseData[chNO][i]);
            }
        }

        /// <summary>
        /// 最小の日付データを取得
        /// </summary>
        private void GetAllMinTimeData()
        {
            MinXData = _xBaseData[0][0];
        }

        /// <summary>
        /// 最大の日付データを取得
        /// </summary>
        private void GetAllMaxTimeData()
        {
            MaxXData = _xBaseData[0][_xBaseData[0].Count - 1];
        }

        /// <summary>
        /// Min Max の項目にマージンを設定する
        /// </summary>
        private void SetLimitDataMargin()
        {
            // 最小、最大が同じ値(ゼロの値)の場合
            // 又は最大データと最小データの差が10以下の時は最小、最大を調整する
            // 但し最小、最大がデフォルト値の場合は ±5で設定する
            if ((MinYData == MaxYData) || ((MaxYData - MinYData) < 10))
            {
                // A range is still at its start value when no value qualified for it. Because the
                // minimum and maximum filter differently, either one alone can be left there, and
                // that case also passes the spread test above.
                if ((MinYData == double.MaxValue) || (MaxYData == double.MinValue))
                {
                    MinYData = -5;
                    MaxYData = 5;
                }
                else
                {
                    // Example: 12 to 18 has a spread of 6 and becomes 7 to 23.
                    MinYData -= 5;
                    MaxYData += 5;
                }
            }
            else
            {
                // Wider spreads get 20% padding on each side: 0 to 50 becomes -10 to 60.
                double repD = (Math.Abs(MaxYData - MinYData) * 20 / 100);
                MinYData -= repD;
                MaxYData += repD;
            }

            // 最小、最大が同じ値(ゼロの値)の場合
            // 又は最大データと最小データの差が2以下の時は最小、最大を調整する
            // 但し最小、最大がデフォルト値の場合は ±1で設定する
            if ((MinYData_Rh == MaxYData_Rh) || ((MaxYData_Rh - MinYData_Rh) < 2))
            {
                // Example: 40 to 60 is padded by 4 to give 36 to 64, and an empty Rh channel
                // becomes -1 to 1.
                if ((MinYData_Rh == double.MaxValue) || (MaxYData_Rh == double.MinValue))
                {
                    MinYData_Rh = -1;
                    MaxYData_Rh = 1;
                }
                else
                {
                    MinYData_Rh -= 1;
                    MaxYData_Rh += 1;
                }
            }
            else
            {
                double repD = (Math.Abs(MaxYData_Rh - MinYData_Rh) * 20 / 100);
                MinYData_Rh -= repD;
                MaxYData_Rh += repD;
            }

            // この情報は計算尺の値を表示する時にだけ使用する
            // 計算尺を表示しない場合は影響しない
            AllFileDataBase aData = AllFileDataBase.GetInstance();
            // The padded Rh range is copied onto the stored RemoteTimeData found by this object's
            // file name, when one is found.
            RemoteTimeData rtD = aData.GetOneRemoteTimeDataFileInfo(_fileNameStr);
            if (rtD != null)
            {
                rtD.AllScaleData = MaxYData_Rh - MinYData_Rh;
                rtD.MaxScaleData = MaxYData_Rh;
                rtD.MinScaleData = MinYData_Rh;
            }

        }

        /// <summary>
        /// 湿度チャンネルの最小データを取得
        /// </summary>
        private void GetRhChMinData()
        {
            // Unlike channels 0 and 1, every Rh value counts with no limit filter, and an empty
            // channel leaves double.MaxValue.
            int chNO = (int)chID.RhID;
            MinYData_Rh = double.MaxValue;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if (Convert.ToDouble(_yBaseData[chNO][i]) < MinYData_Rh)
                    MinYData_Rh = Convert.ToDouble(_yBaseData[chNO][i]);
            }

        }

        /// <summary>
        /// 湿度チャンネルの最大データを取得
        /// </summary>
        private void GetRhChMaxData()
        {
            int chNO = (int)chID.RhID;
            MaxYData_Rh = double.MinValue;
            for (int i = 0; i < _yBaseData[chNO].Count; i++)
            {
                if (Convert.ToDouble(_yBaseData[chNO][i]) > MaxYData_Rh)
                    MaxYData_Rh = Convert.ToDouble(_yBaseData[chNO][i]);
            }
        }

    }
}
