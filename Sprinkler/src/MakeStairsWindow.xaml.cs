/*
 * Builds a test download record from the window's inputs. A click reads the reading count and the
 * newest timestamp, and three generators make stepped ramp series for Rh, Tempr and Geo.
 * MakeDataImplement packs these series, together with randomly spaced start times and intervals,
 * into a DownLoadDataInfo saved under the name TestGraph. Empty text boxes fall back to built-in
 * defaults. The start-time and interval lists are fields shared by MakeSprStartTimeData, which
 * refills them, and MakeDataImplement, which calls it before reading them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Sprinkler
{
    /// <summary>
    /// Window1.xaml の相互作用ロジック
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Filled by MakeSprStartTimeData and read in MakeDataImplement. Each fill clears them
        /// first, so a second click replaces the values rather than appending.
        /// </summary>
        private List<double> _sprStartTimeData = new List<double>();
        private List<double> _sprIntervalData = new List<double>();
        
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Window1()
        {
            InitializeComponent();
        }

        private void MakeDataBtn_Click(object sender, RoutedEventArgs e)
        {
            int dataCount;
            if (dataCountText.Text == "") {
                // An empty box means 10 readings; text that is not a number makes Convert.ToInt32
                // throw FormatException.
                dataCount = 10;
            } else {
                dataCount = Convert.ToInt32(dataCountText.Text);
            }
            // No readings to make, so nothing is saved.
            if (dataCount <= 0) {
                return;
            }

            UInt32 lastTime;
            CommonUty.CommonUtyClass comUty = new CommonUty.CommonUtyClass();
            if (LastTimeText.Text == "") {
                // An empty box uses the current local time, converted by ChgDateTimeToSR_Local, as
                // the newest timestamp.
                lastTime = comUty.ChgDateTimeToSR_Local(System.DateTime.Now);
            } else {
                lastTime = Convert.ToUInt32(LastTimeText.Text);
            }

            // All three series have dataCount values, which matches the loop bound in
            // MakeDataImplement.
            MakeDataImplement(lastTime, dataCount, MakeRhData(dataCount), MakeTemprData(dataCount), MakeGeoData(dataCount));
        }
        

        private void MakeDataImplement(UInt32 lasttime, int datacount, double[] rhData, double[] temprData, double[] geoData)
        {
            string fileName;
            DownLoadDataInfo dlInfo;
            RemoteTimeData remoteTimeData;
            List<double> rhData2 = new List<double>();
            List<double> temprData2 = new List<double>();
            List<double> geoData2 = new List<double>();

            fileName = "TestGraph";
            dlInfo = new DownLoadDataInfo();
            remoteTimeData = new RemoteTimeData();

            dlInfo.RemoteName = fileName;
            dlInfo.LastTime = lasttime;
            // Readings are spaced TM_10MINUTES apart, the same step MakeSprStartTimeData uses to
            // work back to the first reading's time.
            dlInfo.Interval = Define.TM_10MINUTES;
            

            MakeSprStartTimeData(lasttime, datacount);
            // The start times and intervals go into the DownloadDataRh pair, while the three
            // series go into the DownloadData fields below.
            dlInfo.DownloadDataRh = dlInfo.BufToXmlData(_sprStartTimeData.ToArray());
            dlInfo.DownloadDataRhSecCount = dlInfo.BufToXmlData(_sprIntervalData.ToArray());

            // Copies the first datacount values of each array into lists. The display flags set
            // here leave display 1 off and displays 2 and 3 on.
            for (int i = 0; i < datacount; i++) {
                dlInfo.IsCheckedDisp1 = false;
                dlInfo.IsCheckedDisp2 = true;
                dlInfo.IsCheckedDisp3 = true;
                rhData2.Add(rhData[i]);
                temprData2.Add(temprData[i]);
                geoData2.Add(geoData[i]);
            }
            List<double> rhData1 = new List<double>();
            // Reverses each list. MakeStairsGraph fills its array from the last index back, so
            // reversing restores generation order. For example, start 4, step 0.1 and three
            // readings give the array {4.3, 4.2, 4.1} and the list {4.1, 4.2, 4.3}.
            for (int i = rhData2.Count - 1; i >= 0; i--) {
                rhData1.Add(rhData2[i]);
            }
            rhData2 = rhData1;
            List<double> temprData1 = new List<double>();
            for (int i = temprData2.Count - 1; i >= 0; i--) {
                temprData1.Add(temprData2[i]);
            }
            temprData2 = temprData1;
            List<double> geoData1 = new List<double>();
            for (int i = geoData2.Count - 1; i >= 0; i--) {
                geoData1.Add(geoData2[i]);
            }
            geoData2 = geoData1;

            // The click handler never passes a count below 1, so each list holds a reading here.
            if ((rhData2.Count == 0) || (temprData2.Count == 0) || (geoData2.Count == 0)) {
                return;
            }

            // Tempr goes to DownloadData, Geo to DownloadData2 and Rh to DownloadData3, each
            // converted with the extra argument 1.
            dlInfo.DownloadData = dlInfo.BufToXmlData(temprData2.ToArray(), 1);
            dlInfo.DownloadData2 = dlInfo.BufToXmlData(geoData2.ToArray(), 1);
            dlInfo.DownloadData3 = dlInfo.BufToXmlData(rhData2.ToArray(), 1);

            // Saves by RemoteName, so every run writes under the same TestGraph name.
            dlInfo.SetXmlData(dlInfo.RemoteName);

        }

        private double[] MakeRhData(int datacount)
        {
            double[] retData = new double[datacount];
            double maxData = 7.85;
            double minData = 0.99;
            double startData = 4;
            double splCount = 0.1;

            if (maxData_R.Text != "") {
                maxData = Convert.ToDouble(maxData_R.Text);
            }
            if (minData_R.Text != "") {
                minData = Convert.ToDouble(minData_R.Text);
            }
            if (startData_R.Text != "") {
                startData = Convert.ToDouble(startData_R.Text);
            }
            if (splText_R.Text != "") {
                splCount = Convert.ToDouble(splText_R.Text);
            }

            //start
            retData[0] = startData;

            //make data
            retData = MakeStairsGraph(datacount, startData, splCount, maxData, minData);

            return retData;
        }

        private double[] MakeStairsGraph(int datacount, double startData, double splCount, double maxData, double minData)
        {
            double[] retData = new double[datacount];
            double nextData = startData;
            // Walks from the last index down to 0. Each step adds splCount while the sum stays
            // below maxData; otherwise it drops to minData and climbs again from there. The start
            // value itself is never stored: with start 7.7, step 0.1 and max 7.85, the first
            // stored value is 7.8, and the next sum of 7.9 reaches the limit, so minData is
            // stored.
            for (int i = datacount - 1; i >= 0; i--) {
                if ((nextData + splCount) < maxData) {
                    nextData = nextData + splCount;
                    retData[i] = nextData;
                } else {
                    nextData = minData;
                    retData[i] = minData;
                }
            }

            return retData;
        }

        private double[] MakeTemprData(int datacount)
        {
            double[] retData = new double[datacount];
            // Tempr and Geo share the same defaults: a range of -9 to 60, a start of 10 and a step
            // of 0.5.
            double maxData = 60;
            double minData = -9;
            double startData = 10;
            double splCount = 0.5;

            if (maxData_T.Text != "") {
                maxData = Convert.ToDouble(maxData_T.Text);
            }
            if (minData_T.Text != "") {
                minData = Convert.ToDouble(minData_T.Text);
            }
            if (startData_T.Text != "") {
                startData = Convert.ToDouble(startData_T.Text);
            }
            if (splText_T.Text != "") {
                splCount = Convert.ToDouble(splText_T.Text);
            }

            //start
            retData[0] = startData;

            //make data
            retData = MakeStairsGraph(datacount, startData, splCount, maxData, minData);

            return retData;
        }

        private double[] MakeGeoData(int datacount)
        {
            double[] retData = new double[datacount];
            double maxData = 60;
            double minData = -9;
            double startData = 10;
            double splCount = 0.5;

            // Reads the _G boxes, so Geo's limits can differ from Tempr's even though their
            // defaults are equal.
            if (maxData_G.Text != "") {
                maxData = Convert.ToDouble(maxData_G.Text);
            }
            if (minData_G.Text != "") {
                minData = Convert.ToDouble(minData_G.Text);
            }
            if (startData_G.Text != "") {
                startData = Convert.ToDouble(startData_G.Text);
            }
            if (splText_G.Text != "") {
                splCount = Convert.ToDouble(splText_G.Text);
            }

            //start
            retData[0] = startData;

            //make data
            retData = MakeStairsGraph(datacount, startData, splCount, maxData, minData);

            return retData;
        }



        private void MakeSprStartTimeData(UInt32 lasttime, int datacount)
        {
            Random rnd = new Random();

            _sprStartTimeData.Clear();
            _sprIntervalData.Clear();

            // Works back from lasttime by datacount - 1 spacings to the first reading's time;
            // unchecked lets a negative result wrap instead of throwing.
            UInt32 firstTime = unchecked((UInt32)(lasttime - ((datacount - 1) * Define.TM_10MINUTES)));
            // rnd.Next(6000) gives 0 to 5999, so the first start time lands up to 5999 past
            // firstTime, while firstTime itself stays unshifted for the loop.
            _sprStartTimeData.Add(firstTime + rnd.Next(6000));
            _sprIntervalData.Add(rnd.Next(6000));
            // Each pass appends an interval, then advances by that interval plus another random
            // gap, and records a start time only if the new time is still before lasttime. The
            // last pass adds an interval and then breaks, so the interval list ends one entry
            // longer than the start list.
            while (true) {
                _sprIntervalData.Add(rnd.Next(6000));
                // The sum is a double; Convert.ToUInt32 throws OverflowException if it passes
                // UInt32's maximum.
                firstTime = Convert.ToUInt32(firstTime + _sprIntervalData[_sprIntervalData.Count - 1] + rnd.Next(6000));
                if (firstTime >= lasttime) {
                    break;
                }
                _sprStartTimeData.Add(firstTime);
            }
        }
    }
}
