using System;
using System.IO;
using Sprinkler;
using Xunit;

namespace Sprinkler.Tests
{
    public class GraphDataTests
    {
        // Job 15: a download file read by MakeGraphData (opFlag 1, the graph window's "open").
        [Fact]
        public void MakeGraphData_BuildsChannelsRangesAndWateringFromADownloadFile()
        {
            Sprinkler.Properties.Settings.Default.GraphDispInterval = 10;
            var cu = new CommonUtyClass();
            uint last = 400000000;
            DateTime lastTime = cu.ChgTimeSRToDateTime(last);
            string path = Path.Combine(Path.GetTempPath(), "views5_graph_" + Guid.NewGuid().ToString("N") + ".xml");
            var info = new DownLoadDataInfo();
            info.LastTime = last;
            info.Interval = 600;
            info.DownloadData = "20,21,22";
            info.DownloadData2 = "15,15,16";
            info.DownloadData3 = "5,6,7";
            info.DownloadDataRh = (last - 600).ToString();
            info.DownloadDataRhSecCount = "90";
            new MyXmlSerializeFunc<DownLoadDataInfo>(path).SetXMLObject(info);
            try
            {
                var g = new MakeGraphData(path, 1);

                Assert.Equal(new[] { 20.0, 21.0, 22.0 }, g.yData[0]);
                Assert.Equal(new[] { 5.0, 6.0, 7.0 }, g.yData[2]);
                // Readings every 600 s up to LastTime, framed by margins of 1/20 of the span.
                Assert.Equal(5, g.xData[0].Count);
                Assert.Equal(lastTime.AddSeconds(-1200), g.xData[0][1]);
                Assert.Equal(lastTime, g.xData[0][3]);
                Assert.Equal(lastTime.AddSeconds(60), g.xData[0][4]);
                Assert.Equal(g.xData[0][0], g.MinXData);
                // Temperatures 15..22 span under 10, so 5 is added each side; moisture 5..7 gets 20 %.
                Assert.Equal(10.0, g.MinYData, 6);
                Assert.Equal(27.0, g.MaxYData, 6);
                Assert.Equal(4.6, g.MinYData_Rh, 6);
                Assert.Equal(7.4, g.MaxYData_Rh, 6);
                // The watering band inside the span, with its length in seconds.
                Assert.Equal(new[] { lastTime.AddSeconds(-600) }, g.rhData);
                Assert.Equal(new[] { 90 }, g.rhLenData);
                Assert.Equal(new[] { 90 }, g.SprTimeCountListData);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Job 11: the editor turns a drag height into a moisture level and back (AllTimeSettings).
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

        // Job 12: what the upload sends — the moisture byte and the unit's clock scale.
        [Fact]
        public void UploadConversions_MoistureByteAndUnitTimeRoundTrip()
        {
            var r = new RemoteTimeData();
            Assert.Equal(162, r.RetHumidityRowData(10.0));
            Assert.Equal(10.0, r.RetHumidityLevelData(162), 6);
            // A level above about 15.7 does not fit the byte the unit takes.
            Assert.Throws<OverflowException>(() => r.RetHumidityRowData(16.0));

            foreach (int t in new[] { 0, 3240, 8610 })
            {
                ushort global = r.RetGlobalSprinklerTimeFunc(t);
                Assert.InRange(global, 0, 8639);
                Assert.Equal(t, r.RetLocalSprinklerTime(global));
            }
        }

        // Job 11: the minutes shown beside a time handle (TimeSetting.SetTimeText).
        [Fact]
        public void TimeInfo_MinutesWithinTheHour()
        {
            var r = new RemoteTimeData();
            // 3750 units of 10 s = 10 h 25 min.
            Assert.Equal(25, r.RetTimeInfo_SelectSpan(3750, 5));
        }
    }
}
