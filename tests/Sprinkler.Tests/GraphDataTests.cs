using System;
using System.Collections.Generic;
using System.IO;
using CommonUty;
using Sprinkler;
using Xunit;

namespace Sprinkler.Tests
{
    public class GraphDataTests
    {
        // A download file read back into the series MakeGraphData.XmlDataToBuf merges.
        // MakeGraphData (a WPF brush field) and GraphPoint's merge (Properties.Settings, which
        // holds WPF colours) cannot load under Mono, so this stops at the file's own series.
        [Fact]
        public void DownloadFile_GivesChannelsTimesAndWateringRuns()
        {
            var cu = new CommonUtyClass();
            uint last = 400000000;
            DateTime lastTime = cu.ChgTimeSRToDateTime(last);
            string path = Path.Combine(Path.GetTempPath(), "graph_" + Guid.NewGuid().ToString("N") + ".xml");
            var info = new DownLoadDataInfo();
            info.LastTime = last;
            info.Interval = 600;
            info.DownloadData = "20,21,22";
            info.DownloadData2 = "15,,16";
            info.DownloadData3 = "5,6,7";
            info.DownloadDataRh = (last - 600).ToString();
            info.DownloadDataRhSecCount = "90";
            new MyXmlSerializeFunc<DownLoadDataInfo>(path).SetXMLObject(info);
            try
            {
                var dP = (DownLoadDataInfo)new MyXmlSerializeFunc<DownLoadDataInfo>(path).GetXMLObject();
                List<List<double>> y = dP.XmlDataToBuf_yData();
                List<List<DateTime>> x = dP.XmlDataToBuf_xData();

                Assert.Equal(new[] { 20.0, 21.0, 22.0 }, y[0]);
                // An empty reading keeps its place as 0.
                Assert.Equal(new[] { 15.0, 0.0, 16.0 }, y[1]);
                Assert.Equal(new[] { 5.0, 6.0, 7.0 }, y[2]);
                // One time per reading, Interval seconds apart, ending at LastTime.
                Assert.Equal(new[] { lastTime.AddSeconds(-1200), lastTime.AddSeconds(-600), lastTime }, x[2]);
                Assert.Equal(new[] { lastTime.AddSeconds(-600) }, dP.XmlDataToBuf_sprData());
                Assert.Equal(new[] { 90 }, dP.XmlDataToBuf_sprLenData());
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The editor turns a drag height into a moisture level and back (AllTimeSettings).
        [Fact]
        public void HumidityPositionAndLevel_RoundTripOnTheEditorScale()
        {
            var r = new RemoteTimeData();
            // Scale 2..12 drawn 200 high: level 7 sits half way, 100 from the top.
            double pos = r.RetHumidity_InfoToPos(7.0, 200, 10, 2);
            Assert.Equal(100.0, pos, 6);
            Assert.Equal(7.0, r.RetHumidity_PosToInfo(pos, 200, 10) + 2, 6);
            // Levels at or under the scale's minimum are pinned to the bottom edge.
            Assert.Equal(200.0, r.RetHumidity_InfoToPos(2.0, 200, 10, 2), 6);
        }

        // What the upload sends — the moisture byte and the unit's clock scale.
        [Fact]
        public void UploadConversions_MoistureByteAndUnitTimeRoundTrip()
        {
            var r = new RemoteTimeData();
            Assert.Equal(162, r.RetHumidityRowData(10.0));
            Assert.Equal(10.0, r.RetHumidityLevelData(162), 6);
            // A level above about 15.7 does not fit the byte the unit takes.
            Assert.Throws<OverflowException>(() => r.RetHumidityRowData(16.0));

            // East and west of UTC, early and late in the day.
            foreach (string zone in new[] { "Asia/Tokyo", "America/New_York" })
            {
                DeviceTests.InTimeZone(zone, () =>
                {
                    foreach (int t in new[] { 0, 3240, 8610 })
                    {
                        ushort global = r.RetGlobalSprinklerTimeFunc(t);
                        Assert.InRange(global, 0, 8639);
                        Assert.Equal(t, r.RetLocalSprinklerTime(global));
                    }
                });
            }
        }

        // The minutes shown beside a time handle (TimeSetting.SetTimeText).
        [Fact]
        public void TimeInfo_MinutesWithinTheHour()
        {
            var r = new RemoteTimeData();
            // 3750 units of 10 s = 10 h 25 min.
            Assert.Equal(25, r.RetTimeInfo_SelectSpan(3750, 5));
            Assert.Equal(new DateTime(2000, 1, 1, 10, 25, 0).ToShortTimeString(), r.RetSprinklerTimeString(3750));
        }
    }
}
