using System;
using System.IO;
using System.Linq;
using WaterSpCLRDLL;
using Xunit;
using static WaterSpCLRDLL.WaterSpCLR;

namespace Sprinkler.Tests
{
	/// <summary>
	/// Deleting a unit, the communication test, the download, the graph zoom and the schedule
	/// table, each at the deepest piece of its chain that Mono can load.
	/// Their windows, MyAppData's lists (Application.Current) and RemoteGroupInfo (built from
	/// them) cannot load, so each test starts just below them, on the data folder beside
	/// Sprinkler.exe and on the driver stand-in.
	/// </summary>
	[Collection("Data folder")]
	public class JobTests : IDisposable
	{
		readonly Define _def = new Define();
		readonly string _device = Path.Combine(Path.GetTempPath(), "tdwatersp-" + Guid.NewGuid() + ".txt");

		public JobTests()
		{
			if (Directory.Exists(_def._xmlDirPath)) Directory.Delete(_def._xmlDirPath, true);
			Directory.CreateDirectory(_def._xmlDirPath);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", null);
			File.Delete(_device);
			Directory.Delete(_def._xmlDirPath, true);
			string backup = _def.printImageDir + Define.MyBackupDataBasePath;
			if (Directory.Exists(backup)) Directory.Delete(backup, true);
		}

		void Device(string text)
		{
			File.WriteAllText(_device, text);
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", _device);
		}

		static string NewName()
		{
			// AllFileDataBase keeps each unit's download files by name for the whole run.
			return "畑" + Guid.NewGuid().ToString("N").Substring(0, 6);
		}

		// The delete panel takes the unit out of the tree, then Del_Remote saves the list,
		// rebuilds the groups (RemoteGroupInfo, which cannot load) and backs up the unit's folder.
		[Fact]
		public void DeletedUnitLeavesTheTreeAndItsFolderIsMovedToTheDeleteBackup()
		{
			Directory.CreateDirectory(_def.RetDownloadDirectory("畑1"));
			File.WriteAllText(_def.RetReserveTimeInfoFilePath("畑1"), "<RemoteTimeData />");
			var list = new ConnectList();
			list.Add_Remote(new RemoteData { Name = "畑1" });
			list.Add_Remote(new RemoteData { Name = "畑2" });
			// Two entries of one repeater side by side, as registering through it twice leaves them.
			list.Insert_Repeater(new RepeaterData { Name = "中継1" }, new RemoteData { Name = "畑2" });
			list.Insert_Repeater(new RepeaterData { Name = "中継1" }, new RemoteData { Name = "畑2" });

			Assert.True(list.Remove_Remote("畑1"));
			// Deleting the repeater takes it out of every route.
			Assert.True(list.Remove_AllRepeater("中継1"));
			Assert.True(new RemoteInfoCollection().DelRemoteDirectory("畑1"));

			var read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(_def.connectInfo_Xml).GetXMLObject();
			Assert.Equal(new[] { "畑2" }, read.Select(r => r.Name));
			Assert.Equal(new[] { "親機", "子機" }, read[0].Connect.Select(c => c.Name));
			Assert.False(Directory.Exists(_def._xmlDirPath + "畑1"));
			string moved = Directory.GetDirectories(_def._xmlBackUpDirPath_Del).Single();
			Assert.Matches(@"畑1_" + DateTime.Now.ToString("yyyyMMdd") + @"\d{6}$", moved);
			Assert.True(File.Exists(moved + "\\" + Define.reserveTimeInfo_Xml_f));
		}

		// The test panel's RemoteComTest over dongle -> repeater -> unit, its reply turned
		// into one level per link of the tree; a unit out of reach gives the no-response text.
		[Fact]
		public void ComTestShowsTheWeakerReadingOfEachLinkInTheTree()
		{
			Device("dongle 1001 1 1 5\nunit 2002 1 2 5 -80 80\nunit 2003 1 3 5 -90 90\n");
			var list = new ConnectList();
			list.Add_Remote(new RemoteData { Name = "畑1" });
			list.Insert_Repeater(new RepeaterData { Name = "中継1" }, list[0].Connect[1]);
			// The route GetRouteInfo builds (it reads MyAppData): dongle 1, repeater 2, unit 3.
			var route = new RegistRouteInfo { GroupID = 1, ChannelID = 5, HopLength = 3 };
			new byte[] { 1, 2, 3 }.CopyTo(route.DeviceRoute, 0);
			ushort[] from = new ushort[DefMAXHOP_COUNT], to = new ushort[DefMAXHOP_COUNT];
			sbyte[] rssi = new sbyte[DefMAXHOP_COUNT];
			DataInfo di = new DataInfo();
			int err = 0;
			var usb = new ComFunc_USB();

			Assert.True(usb.RemoteComTest(route, ref from, ref to, ref rssi, ref di, ref err));
			list.SetComTestResult("畑1", rssi, route.HopLength);

			var read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(_def.connectInfo_Xml).GetXMLObject();
			// -80 dBm both ways is level 2, -90 is level 1; the dongle's own row shows none.
			Assert.Equal(new[] { "-1", "2", "1" }, read[0].Connect.Select(c => c.Wir_Image));

			route.DeviceRoute[2] = 9;
			Assert.False(usb.RemoteComTest(route, ref from, ref to, ref rssi, ref di, ref err));
			Assert.Equal(Define.COM_ERROR_3, _def.GetErr(err));
		}

		// ComStateDlg's download worker up to the readings file. A unit whose clock was
		// never set counts as reset (the dialog then sets the clock and asks again). The watering
		// log step (GetSprinklerAllData) names MessageBox, so it cannot be run here.
		[Fact]
		public void DownloadedReadingsAreSavedAsTheUnitsNextDownloadFile()
		{
			Device("dongle 1001 1 1 5\nunit 2003 1 3 5 -70 90 600\nrh 162 100 80 90\nrh 81 103 85 90\n");
			string name = NewName();
			Directory.CreateDirectory(_def.RetDownloadDirectory(name));
			var db = AllFileDataBase.GetInstance();
			var usb = new ComFunc_USB();
			usb.SetRouteInfo(1, 5, 2, new byte[] { 1, 3 });
			var state = new AllComData_CLI<Cmd_GetRecState_CLI>();
			int err = 0;

			Assert.True(usb.GetRecStateInfo(ref state, ref err));
			Assert.False(MySprinklerUty.IsReset(state.cmdData.GetCrtTime_Clock()));
			Assert.True(usb.SetTime(ref err));
			Assert.True(usb.GetRecStateInfo(ref state, ref err));
			Assert.True(MySprinklerUty.IsReset(state.cmdData.GetCrtTime_Clock()));

			var packets = Enumerable.Range(0, DefRHALLDOWNLOADPACKET_COUNT).Select(i => new AllComData_CLI<Cmd_GetRHLoggingData_Recv_CLI>()).ToList();
			Assert.True(usb.GetRhAllData(state.cmdData.GetRhPos(), db.GetDownloadFileListLastTime(name), ref packets, ref err));

			// The worker's conversion: newest first up to the end marker, stored oldest first.
			var info = new DownLoadDataInfo();
			var log = packets[0].cmdData.logData.TakeWhile(l => l.RhData != DefRHENDDATA).Reverse().ToArray();
			info.RemoteName = name;
			info.LastTime = packets[0].cmdData.GetLastTime();
			info.Interval = packets[0].cmdData.GetRecInterval();
			info.DownloadData = info.BufToXmlData(log.Select(l => (double)(int)info.RetTemprData(l.TemprData)).ToArray(), 1);
			info.DownloadData2 = info.BufToXmlData(log.Select(l => (double)(int)info.RetGeoData(l.GeoData)).ToArray(), 1);
			info.DownloadData3 = info.BufToXmlData(log.Select(l => new RemoteTimeData().RetHumidityLevelData(l.RhData)).ToArray(), 1);
			info.SetXmlData(name);

			DownLoadDataInfo saved = db.GetOneRemoteDownloadDataFileInfo(name).Single();
			Assert.Equal(new[] { "20.0,21.0", "12.0,14.0", "10.0,5.0" }, new[] { saved.DownloadData, saved.DownloadData2, saved.DownloadData3 });
			Assert.Equal(600, saved.Interval);
			Assert.Equal(0u, saved.LastTime % 600);
			// The next download asks for readings after this one.
			Assert.Equal(saved.LastTime, db.GetDownloadFileListLastTime(name));
		}

		// The graph's zoom arithmetic (MyGraph's SetZoomXData, IsZoomMaxOver and
		// StartXPos, in a UserControl). DrawXScale/DrawYScale hold WPF brushes and cannot load.
		[Fact]
		public void DraggedRangeBecomesTimesAndTheZoomedPanelScrollsToIt()
		{
			var calc = new CalcScaleFunc();
			long day = TimeSpan.FromHours(24).Ticks;
			// A drag over 200..400 px of an 800 px view of one day, not yet zoomed, picks 6:00-12:00.
			Assert.Equal(TimeSpan.FromHours(6).Ticks, (long)calc.ConvertRectToScale(200, day, 800 * 1));
			Assert.Equal(TimeSpan.FromHours(12).Ticks, (long)calc.ConvertRectToScale(400, day, 800 * 1));
			// Zoom 800 / 200 = 4: the 3200 px panel scrolls to 6:00's 800 px.
			Assert.Equal(800.0, calc.ConvertScaleToRect(TimeSpan.FromHours(6).Ticks, day, 800 * 4), 6);
		}

		// The detail screen's table built from a unit's saved schedule (CreateCollection,
		// as SprSettings_Load and SetSprCountDlg call it) and saved to SprSettingsInfo.xml; a row
		// goes back into the schedule as SetSprSendData (and the first-run wizard) send it.
		[Fact]
		public void ScheduleTableIsBuiltSortedSavedAndSentBack()
		{
			string name = NewName();
			var remotes = new RemoteInfoCollection { new RemoteData { Name = name } };
			new MyXmlSerializeFunc<RemoteInfoCollection>(_def.remoteInfo_Xml).SetXMLObject(remotes);
			Directory.CreateDirectory(_def.RetDownloadDirectory(name));
			var schedule = new RemoteTimeData { Name = name };
			// 15:30 for 150 s, moisture 4.5, delay 2 min, off; 6:10 for 60 s, on; one hidden row.
			schedule.AllTimeData.Add(new TimeDataInfo { TimeInfo = 15 * 360 + 30 * 6, SprTimeCount = 150, HumidityData = 4.5, SprDelayTime = 12, _isVisiblity = true });
			schedule.AllTimeData.Add(new TimeDataInfo { TimeInfo = 6 * 360 + 10 * 6, SprTimeCount = 60, IsChecked = true, _isVisiblity = true });
			schedule.AllTimeData.Add(new TimeDataInfo { TimeInfo = 100 });
			schedule.SetTimeInfo();
			AllFileDataBase.GetInstance().ResetRemoteTimeDataBase();

			var table = new AllSprSettingsDataCollection();
			table.CreateCollection(name, true);

			var read = (AllSprSettingsDataCollection)new MyXmlSerializeFunc<AllSprSettingsDataCollection>(
				_def._xmlDirPath + name + "\\" + Define.sprSettingsInfo_Xml_f).GetXMLObject();
			foreach (var rows in new[] { table, read })
			{
				Assert.Equal(new[] { "6:10 1 2 True", "15:30 2 1 False" },
					rows.Select(r => r.SprTime_H + ":" + r.SprTime_M + " " + r.SprTimeSpanSell + " " + r.SprDataNum + " " + r.IsChecked));
			}
			Assert.Equal(new[] { 0.0, 4.5 }, read.Select(r => r.SprRhJudgeData));
			Assert.Equal(2, read[1].SprDelayTime);

			var sent = DetailSetDataHelper.RetAllTimeDataFromAllSprSettingsDataCollection(read[1]);
			Assert.Equal(new object[] { (ushort)(15 * 360 + 30 * 6), (ushort)120, 4.5, (ushort)12, false },
				new object[] { sent.TimeInfo, sent.SprTimeCount, sent.HumidityData, sent.SprDelayTime, sent.IsChecked });
		}
	}
}
