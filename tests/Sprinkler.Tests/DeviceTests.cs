using System;
using System.IO;
using System.Linq;
using WaterSpCLRDLL;
using Xunit;
using static WaterSpCLRDLL.WaterSpCLR;

namespace Sprinkler.Tests
{
	/// <summary>
	/// The dongle calls as ComFunc_USB makes them, through WaterSpCLR onto the driver stand-in.
	/// The stand-in's state is global, so every test that touches it sits in this collection.
	/// </summary>
	[CollectionDefinition("Driver stand-in", DisableParallelization = true)]
	public class DriverStandInCollection { }

	[Collection("Driver stand-in")]
	public class DeviceTests
	{
		// Dongle: group 1, addr 1, channel 5. Units 2 (a repeater) and 3 are registered; 4 waits.
		const string Network = "dongle 1001 1 1 5\nunit 2002 1 2 5 -50 80\nunit 2003 1 3 5 -70 90 600\nrh 40 20 30 90\nrh 50 21 31 90\nrh 60 22 32 90\nunit 2004 0 0 0 -60 90\n";
		readonly WaterSpCLR _wdll = new WaterSpCLR();

		static void Device(string text)
		{
			string path = Path.Combine(Path.GetTempPath(), "tdwatersp-" + Guid.NewGuid() + ".txt");
			File.WriteAllText(path, text);
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", path);
		}

		static AllComData_CLI<T> Route<T>(params byte[] route) where T : new()
		{
			var data = new AllComData_CLI<T>();
			data.SetRegistRouteInfo(1, 5, route.Length, route);
			return data;
		}

		Cmd_GetRecState_CLI RecState(byte unit)
		{
			var state = new AllComData_CLI<Cmd_GetRecState_CLI>();
			Assert.True(_wdll.MyTdWaterSp_GetRecState_USB(Route<DummyClass_CLI>(1, unit), state));
			return state.cmdData;
		}

		[Fact]
		public void DongleIdsAreSetAndReadBack()
		{
			Device(Network);
			var set = new AllComData_CLI<RegistRouteInfo_CLI>();
			set.cmdData.SetSerialID(1001); set.cmdData.SetGroupID(7); set.cmdData.SetAddrID(1); set.cmdData.SetChannelID(9);
			Assert.True(_wdll.MyTdWaterSp_SetDongleDeviceInfo_USB(set, new AllComData_CLI<DummyClass_CLI>()));

			var get = new AllComData_CLI<RegistRouteInfo_CLI>();
			Assert.True(_wdll.MyTdWaterSp_GetDongleDeviceInfo_USB(Route<DummyClass_CLI>(0), get));
			Assert.Equal(new uint[] { 1001, 7, 1, 9 }, new uint[] { get.cmdData.GetSerialID(), get.cmdData.GetGroupID(), get.cmdData.GetAddrID(), get.cmdData.GetChannelID() });
		}

		[Fact]
		public void WaitingUnitIsRegisteredBySetDeviceInfoAndThenFound()
		{
			Device(Network);
			var set = Route<RegistRouteInfo_CLI>(1);
			set.cmdData.SetGroupID(1); set.cmdData.SetChannelID(5); set.cmdData.SetAddrID(8);
			Assert.True(_wdll.MyTdWaterSp_SetDeviceInfo_USB(set, new AllComData_CLI<DummyClass_CLI>()));

			var get = new AllComData_CLI<DeviceInfoComData_CLI>();
			Assert.True(_wdll.MyTdWaterSp_GetDeviceInfo_USB(Route<DummyClass_CLI>(1, 8), get));
			Assert.Equal(2004u, get.cmdData.GetSerialID());
			Assert.Equal(8, get.cmdData.GetAddrID());
			Assert.Equal(5, get.cmdData.GetChannelID());
		}

		[Fact]
		public void ScheduleIsUploadedAndReadBack()
		{
			Device(Network);
			var send = Route<Cmd_SetSprinklerInfo_CLI>(1, 3);
			send.cmdData.SetInfoCount(62);
			send.cmdData.SetOffset(1000);
			for (int i = 0; i < 62; i++)
			{
				OneSprinklerInfo_CLI e = send.cmdData.Info[i];
				e.No = (byte)(i + 1); e.SprTime = 0xffff; e.SprData = 0xffff; e.RhData = 0xff;
			}
			OneSprinklerInfo_CLI first = send.cmdData.Info[0];
			first.SprTime = 480; first.SprData = 30; first.RhData = 50; first.DelayTime = 5;
			Assert.True(_wdll.MyTdWaterSp_SetSprinklerInfo_USB(send));

			var ask = Route<Cmd_GetSprinklerInfo_Send_CLI>(1, 3);
			ask.cmdData.Info.SetSetNum(1);
			ask.cmdData.Info.SetSetCount(62);
			var got = new AllComData_CLI<Cmd_SetSprinklerInfo_CLI>();
			got.cmdData.SetInfoCount(62);
			Assert.True(_wdll.MyTdWaterSp_GetSprinklerInfo_USB(ask, got));
			OneSprinklerInfo_CLI back = got.cmdData.Info[0];
			Assert.Equal(new int[] { 1, 480, 30, 50, 5 }, new int[] { back.No, back.SprTime, back.SprData, back.RhData, back.DelayTime });
			Assert.Equal(0xffff, got.cmdData.Info[1].SprTime);
			Assert.Equal(1000, got.cmdData.GetOffset());
		}

		[Fact]
		public void ClockIsSetAndEchoed()
		{
			Device(Network);
			var send = Route<Cmd_SetTime_CLI>(1, 3);
			send.cmdData.SetSetTime(400000000); send.cmdData.SetDiffTime(32400); send.cmdData.SetSmrTime(0);
			var echo = new AllComData_CLI<Cmd_GetTime_CLI>();
			Assert.True(_wdll.MyTdWaterSp_SetTime_USB(send, echo));
			Assert.Equal(400000000u, echo.cmdData.GetGetTime());
			Assert.Equal(32400u, echo.cmdData.GetDiffTime());

			Cmd_GetRecState_CLI state = RecState(3);
			Assert.InRange(state.GetCrtTime_Clock(), 400000000u, 400000002u);
			Assert.Equal(32400u, state.GetDiffTime());
		}

		[Fact]
		public void OpenedAndClosedValveIsInTheSprinklerLog()
		{
			Device(Network);
			var open = Route<Cmd_OpenBulb_CLI>(1, 3);
			open.cmdData.SetCloseTime(300);
			Assert.True(_wdll.MyTdWaterSp_OpenBulb_USB(open));
			Assert.True(_wdll.MyTdWaterSp_CloseBulb_USB(Route<DummyClass_CLI>(1, 3)));

			Cmd_GetRecState_CLI state = RecState(3);
			Assert.Equal(1, state.GetSprinklerPos());
			var send = Route<Cmd_GetSprinklerLoggingData_Send_CLI>(1, 3);
			send.cmdData.SetBasePos(state.GetSprinklerPos());
			var packets = Enumerable.Range(0, DefSPRALLDOWNLOADPACKET_COUNT).Select(i => new AllComData_CLI<Cmd_GetSprinklerLoggingData_Recv_CLI>()).ToArray();
			Assert.True(_wdll.MyTdWaterSp_GetSprinklerLoggingAllData_USB(send, packets));

			OneSprinklerLoggingData_CLI[] log = packets[0].cmdData.logData;
			Assert.InRange(log[0].SprTime, 0u, packets[0].cmdData.GetCrtTime_Progress());
			Assert.InRange(log[0].SprTimeCount, 0, 2);   // closed at once, well before 300 s
			Assert.Equal(DefSPRDOWNLOADEND_DATA, log[1].SprTime);
		}

		[Fact]
		public void DeviceFileReadingsComeBackFromTheRhLogWithItsMarker()
		{
			Device(Network);
			Cmd_GetRecState_CLI state = RecState(3);
			Assert.Equal(3, state.GetRhPos());
			var send = Route<Cmd_GetRHLoggingData_Send_CLI>(1, 3);
			send.cmdData.SetBasePos(state.GetRhPos());
			var packets = Enumerable.Range(0, DefRHALLDOWNLOADPACKET_COUNT).Select(i => new AllComData_CLI<Cmd_GetRHLoggingData_Recv_CLI>()).ToArray();
			Assert.True(_wdll.MyTdWaterSp_GetRHLoggingAllData_USB(send, packets));

			OneRHLoggingData_CLI[] log = packets[0].cmdData.logData;
			Assert.Equal(new byte[] { 60, 50, 40, DefRHENDDATA }, log.Take(4).Select(e => e.RhData));
			Assert.Equal(new byte[] { 22, 31, 90 }, new byte[] { log[0].TemprData, log[1].GeoData, log[2].BattData });
			Assert.Equal(600, packets[0].cmdData.GetRecInterval());
		}

		[Fact]
		public void ThreeHopRouteGivesRssiOfEveryLinkBothWays()
		{
			Device(Network);
			var rssi = new AllComData_CLI<RSSIInfoComData_CLI>();
			Assert.True(_wdll.MyTdWaterSp_GetRSSIInfo_USB(Route<DummyClass_CLI>(1, 2, 3), rssi));
			// Outward links in order, then the return links in reverse (ConnectList.SetComTestResult).
			Assert.Equal(new sbyte[] { -50, -70, -70, -50 }, rssi.cmdData.GetRssi().Take(4));
			Assert.Equal(new ushort[] { 1, 2, 3, 2 }, rssi.cmdData.GetFrom().Take(4));
		}

		[Fact]
		public void CallWithoutDongleFailsWithTheDongleError()
		{
			Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", null);
			Assert.False(_wdll.MyTdWaterSp_GetDongleDeviceInfo_USB(Route<DummyClass_CLI>(0), new AllComData_CLI<RegistRouteInfo_CLI>()));
			Assert.Equal(0xE008, _wdll.MyTdWaterSp_GetErrorState());
		}

		[Fact]
		public void CommandToAUnitTheNetworkLacksFailsWithNoResponse()
		{
			Device(Network);
			Assert.False(_wdll.MyTdWaterSp_CloseBulb_USB(Route<DummyClass_CLI>(1, 9)));
			Assert.Equal(0x1003, _wdll.MyTdWaterSp_GetErrorState());
		}
	}
}
