using System;
using System.IO;
using System.Linq;
using CommonUty;
using WaterSpCLRDLL;
using Xunit;
using static WaterSpCLRDLL.WaterSpCLR;

namespace Sprinkler.Tests
{
	/// <summary>
	/// The dongle calls as the program makes them, through ComFunc_USB onto the driver stand-in.
	/// The stand-in's state is global, so every test that touches it sits in this collection.
	/// </summary>
	[CollectionDefinition("Driver stand-in", DisableParallelization = true)]
	public class DriverStandInCollection { }

	[Collection("Driver stand-in")]
	public class DeviceTests
	{
		// Dongle: group 1, addr 1, channel 5. Units 2 (a repeater) and 3 are registered; 4 waits.
		const string Network = "dongle 1001 1 1 5\nunit 2002 1 2 5 -50 80\nunit 2003 1 3 5 -70 90 600\nrh 40 20 30 90\nrh 50 21 31 90\nrh 60 22 32 90\nunit 2004 0 0 0 -60 90\n";
		int _err;

		/// <summary>Points the stand-in at a fresh device file holding text.</summary>
		internal static void Device(string text)
		{
			string path = Path.Combine(Path.GetTempPath(), "tdwatersp-" + Guid.NewGuid() + ".txt");
			File.WriteAllText(path, text);
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", path);
		}

		/// <summary>Runs action with the machine's time zone set to id (a tz name).</summary>
		internal static void InTimeZone(string id, Action action)
		{
			Environment.SetEnvironmentVariable("TZ", id);
			System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
			try { action(); }
			finally
			{
				Environment.SetEnvironmentVariable("TZ", null);
				System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
			}
		}

		public DeviceTests()
		{
			Device(Network);
		}

		/// <summary>A unit's radio object with its route set, as ComStateDlg and RemoteCom set it.</summary>
		static ComFunc_USB Unit(params byte[] route)
		{
			var com = new ComFunc_USB();
			com.SetRouteInfo(1, 5, route.Length, route);
			return com;
		}

		Cmd_GetRecState_CLI RecState(ComFunc_USB com)
		{
			var state = new AllComData_CLI<Cmd_GetRecState_CLI>();
			Assert.True(com.GetRecStateInfo(ref state, ref _err));
			return state.cmdData;
		}

		[Fact]
		public void DongleIdsAreSetAndReadBack()
		{
			var com = new ComFunc_USB();
			Assert.True(com.SetDongleDeviceInfo(1001, 7, 1, 9, ref _err));

			uint serial = 0; ushort group = 0, addr = 0, channel = 0;
			Assert.True(com.GetDongleDeviceInfo(ref serial, ref group, ref addr, ref channel, ref _err));
			Assert.Equal(new uint[] { 1001, 7, 1, 9 }, new uint[] { serial, group, addr, channel });
		}

		[Fact]
		public void WaitingUnitIsRegisteredBySetDeviceInfoAndThenFound()
		{
			// ClassDataBase.Add_Remote: the route is the dongle alone; the new IDs go in the payload.
			Assert.True(Unit(1).SetDeviceInfo(1, 5, 8, ref _err));

			uint serial = 0; ushort group = 0, channel = 0, addr = 0;
			Assert.True(Unit(1, 8).GetDeviceInfo(ref serial, ref group, ref channel, ref addr, ref _err));
			Assert.Equal(new uint[] { 2004, 1, 5 }, new uint[] { serial, group, channel });
		}

		[Fact]
		public void ScheduleIsUploadedAndReadBack()
		{
			// SetSprinklerInfo counts the unit's settings in the data folder, so the unit is registered there.
			var def = new Define();
			Directory.CreateDirectory(def._xmlDirPath);
			var db = AllFileDataBase.GetInstance();
			try
			{
				var remote = new RemoteData { Name = "畑C" };
				new MyXmlSerializeFunc<RemoteInfoCollection>(def.remoteInfo_Xml).SetXMLObject(new RemoteInfoCollection { remote });
				db.ResetRemoteTimeDataBase();
				RemoteTimeData times = db.GetOneRemoteTimeDataFileInfo("畑C");
				TimeDataInfo first = times.AllTimeData[0];
				first.IsChecked = true; first.TimeInfo = 4320; first.SprTimeCount = 30; first.HumidityData = 50; first.SprDelayTime = 5;

				ComFunc_USB com = Unit(1, 3);
				Assert.True(com.SetSprinklerInfo(times, ref _err));
				var got = new AllComData_CLI<Cmd_SetSprinklerInfo_CLI>();
				Assert.True(com.GetSprinklerSetInfo(1, 62, ref got, ref _err));

				OneSprinklerInfo_CLI back = got.cmdData.Info[0];
				Assert.Equal(new int[] { 1, new RemoteTimeData().RetGlobalSprinklerTimeFunc(4320), 30, 50, 5 }, new int[] { back.No, back.SprTime, back.SprData, back.RhData, back.DelayTime });
				Assert.Equal(0xffff, got.cmdData.Info[1].SprTime);
			}
			finally
			{
				Directory.Delete(def._xmlDirPath, true);
				db.ResetRemoteTimeDataBase();
			}
		}

		[Fact]
		public void ClockIsSetAndEchoed()
		{
			ComFunc_USB com = Unit(1, 3);
			uint before = new CommonUtyClass().ChgDateTimeToSR(DateTime.UtcNow);
			// True only when the unit echoes the time sent.
			Assert.True(com.SetTime(ref _err));

			Cmd_GetRecState_CLI state = RecState(com);
			Assert.InRange(state.GetCrtTime_Clock(), before, before + 2);
			Assert.Equal((uint)DateTimeOffset.Now.Offset.Hours * 3600, state.GetDiffTime());

			// West of UTC the offset goes as its 32-bit two's complement.
			InTimeZone("America/New_York", () =>
			{
				Assert.True(com.SetTime(ref _err));
				Assert.Equal(unchecked((uint)(DateTimeOffset.Now.Offset.Hours * 3600)), RecState(com).GetDiffTime());
			});
		}

		[Fact]
		public void ClockSentOverALongRouteIsAheadByTheHopDelay()
		{
			// Ten hops: the time is sent 9 x 0.33 s ahead, for the time it takes to arrive.
			ComFunc_USB com = Unit(1, 2, 2, 2, 2, 2, 2, 2, 2, 3);
			uint before = new CommonUtyClass().ChgDateTimeToSR(DateTime.UtcNow);
			Assert.True(com.SetTime(ref _err));
			Assert.InRange(RecState(com).GetCrtTime_Clock() - before, 2u, 4u);
		}

		[Fact]
		public void OpenedAndClosedValveIsInTheSprinklerLog()
		{
			ComFunc_USB com = Unit(1, 3);
			Assert.True(com.OpenBulb(300, ref _err));
			Assert.True(com.CloseBulb(ref _err));
			Cmd_GetRecState_CLI state = RecState(com);
			Assert.Equal(1, state.GetSprinklerPos());

			// ComFunc_USB.GetSprinklerAllData cannot be JIT-compiled under Mono (its date-change
			// check names MessageBox), so the download it makes is made through WaterSpCLR.
			var send = new AllComData_CLI<Cmd_GetSprinklerLoggingData_Send_CLI>();
			send.SetRegistRouteInfo(1, 5, 2, new byte[] { 1, 3 });
			send.cmdData.SetBasePos(state.GetSprinklerPos());
			var packets = Enumerable.Range(0, DefSPRALLDOWNLOADPACKET_COUNT).Select(i => new AllComData_CLI<Cmd_GetSprinklerLoggingData_Recv_CLI>()).ToArray();
			Assert.True(new WaterSpCLR().MyTdWaterSp_GetSprinklerLoggingAllData_USB(send, packets));

			OneSprinklerLoggingData_CLI[] log = packets[0].cmdData.logData;
			Assert.InRange(log[0].SprTime, 0u, packets[0].cmdData.GetCrtTime_Progress());
			Assert.InRange(log[0].SprTimeCount, 0, 2);   // closed at once, well before 300 s
			Assert.Equal(DefSPRDOWNLOADEND_DATA, log[1].SprTime);
		}

		[Fact]
		public void DeviceFileReadingsComeBackFromTheRhLogWithItsMarker()
		{
			ComFunc_USB com = Unit(1, 3);
			Cmd_GetRecState_CLI state = RecState(com);
			Assert.Equal(3, state.GetRhPos());
			var packets = Enumerable.Range(0, DefRHALLDOWNLOADPACKET_COUNT).Select(i => new AllComData_CLI<Cmd_GetRHLoggingData_Recv_CLI>()).ToList();
			Assert.True(com.GetRhAllData(state.GetRhPos(), 0, ref packets, ref _err));

			OneRHLoggingData_CLI[] log = packets[0].cmdData.logData;
			Assert.Equal(new byte[] { 60, 50, 40, DefRHENDDATA }, log.Take(4).Select(e => e.RhData));
			Assert.Equal(new byte[] { 22, 31, 90 }, new byte[] { log[0].TemprData, log[1].GeoData, log[2].BattData });
			Assert.Equal(600, packets[0].cmdData.GetRecInterval());
		}

		[Fact]
		public void ThreeHopRouteGivesRssiOfEveryLinkBothWays()
		{
			var route = new RegistRouteInfo { GroupID = 1, ChannelID = 5, HopLength = 3, DeviceRoute = new byte[] { 1, 2, 3 } };
			ushort[] from = null, to = null; sbyte[] rssi = null; var info = new DataInfo();
			Assert.True(new ComFunc_USB().RemoteComTest(route, ref from, ref to, ref rssi, ref info, ref _err));
			// Outward links in order, then the return links in reverse (ConnectList.SetComTestResult).
			Assert.Equal(new sbyte[] { -50, -70, -70, -50 }, rssi.Take(4));
			Assert.Equal(new ushort[] { 1, 2, 3, 2 }, from.Take(4));
		}

		[Fact]
		public void CallWithoutDongleFailsWithTheDongleError()
		{
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", null);
			uint serial = 0; ushort group = 0, addr = 0, channel = 0;
			Assert.False(new ComFunc_USB().GetDongleDeviceInfo(ref serial, ref group, ref addr, ref channel, ref _err));
			Assert.Equal(0xE008, _err);
		}

		[Fact]
		public void CommandToAUnitTheNetworkLacksFailsWithNoResponse()
		{
			Assert.False(Unit(1, 9).CloseBulb(ref _err));
			Assert.Equal(0x1003, _err);
		}
	}
}
