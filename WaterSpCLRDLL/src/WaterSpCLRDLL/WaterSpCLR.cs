/*
 * Builds fixed-size native command blocks, calls the NativeMethods.TdWaterSp_*_USB driver
 * functions with them, and copies the replies into managed data objects. Each transfer method
 * allocates a send block and a receive block. It writes the route header from an AllComData_CLI
 * wrapper, fills the payload at byte 84, calls the driver and, only on a true result, reads the
 * payload back. It then frees both blocks. WaterSpCLR owns one 64-byte native route buffer that
 * every call on the instance rewrites. The nested *_CLI classes hold the managed values that the
 * methods copy into and out of the payloads.
 */
namespace WaterSpCLRDLL
{
	/// <summary>
	/// Holds one native route buffer for its whole life, so construct it before any call and
	/// dispose it afterwards. Every command block, whatever its size, begins with an 84-byte route
	/// header, and the command's payload begins at offset 84.
	/// </summary>
	public class WaterSpCLR : global::System.IDisposable
	{
		/// <summary>
		/// Runs only when Dispose was not called, because Dispose suppresses finalization. Both
		/// paths end in ___finalize, which frees the route buffer.
		/// </summary>
		~WaterSpCLR() { Dispose(false); }
		/// <summary>
		/// Allocated once in the constructor, overwritten by every SetRoute call, and handed to
		/// NativeMethods.SetRoute as the route pointer. It is null after disposal.
		/// </summary>
		private unsafe byte* CLRDeviceRoute;

		/// <summary>
		/// The constructor also writes 64 back into the static DefMAXHOP_COUNT, so each new
		/// instance resets that value for all code that reads it.
		/// </summary>
		public unsafe WaterSpCLR() { CLRDeviceRoute = (byte*)NativeMethods.OperatorNew(64u); DefMAXHOP_COUNT = 64; }
		private void __dtor() { ___finalize(); }
		/// <summary>
		/// The null check together with the reset to null means a second call does nothing, for
		/// example Dispose followed by the finalizer, so the buffer is freed at most once.
		/// </summary>
		private unsafe void ___finalize() { if (CLRDeviceRoute != null) { NativeMethods.OperatorDelete(CLRDeviceRoute); CLRDeviceRoute = null; } }

		/// <summary>
		/// These pass straight through to NativeMethods. This object stores neither count, so
		/// nothing here ties the values to one instance.
		/// </summary>
		public void MyTdWaterSp_SetMyMaxHopCount(int count) { NativeMethods.TdWaterSp_SetMaxHopCount(count); }
		public int MyTdWaterSp_GetMyMaxHopCount() { return NativeMethods.TdWaterSp_GetMaxHopCount(); }

		public void MyTdWaterSp_SetMyMaxSprinklerCount(int count) { NativeMethods.TdWaterSp_SetMaxSprinklerCount(count); }
		public int MyTdWaterSp_GetMyMaxSprinklerCount() { return NativeMethods.TdWaterSp_GetMaxSprinklerCount(); }
		/// <summary>
		/// The native error state is widened to int before it reaches the caller.
		/// </summary>
		public int MyTdWaterSp_GetErrorState() { return (int)NativeMethods.TdWaterSp_GetErrorState(); }

		/// <summary>
		/// Copies the route into the 64-byte native buffer and writes it, with group, channel and
		/// hop count, into the header of a fresh command block.
		/// </summary>
		private unsafe void SetRoute(RegistRouteInfo* t, RegistRouteInfo_CLI route)
		{
			// RegistRouteInfo_CLI allocates DeviceRoute as 64 bytes, so the loop reads exactly its
			// length. All 64 bytes are copied, not just HopLength of them.
			byte[] deviceRoute = route.GetDeviceRoute();
			for (int i = 0; i < 64; ++i) { CLRDeviceRoute[i] = deviceRoute[i]; }
			// The block is cast to RegistRouteInfo because every block type shares the same header
			// layout. Group, channel, hop length and the pointer to the shared buffer all go into
			// that header.
			NativeMethods.SetRoute(t, route.GetGroupID(), route.GetChannelID(), route.GetHopLength(), CLRDeviceRoute);
		}

		/// <summary>
		/// Writes the serial, group, address and channel a Set*DeviceInfo call carries into its
		/// payload.
		/// </summary>
		private unsafe void SetDeviceIDs(RegistRouteInfo* t, RegistRouteInfo_CLI ids)
		{
			// Only the four identity fields are written. DeviceID, HopLength and the route bytes
			// of ids stay out of the payload.
			NativeMethods.SetSerialID(t, ids.GetSerialID());
			NativeMethods.SetGroupID(t, ids.GetGroupID());
			NativeMethods.SetAddrID(t, ids.GetAddrID());
			NativeMethods.SetChannelID(t, ids.GetChannelID());
		}

		public unsafe bool MyTdWaterSp_GetDongleDeviceInfo_USB(AllComData_CLI<DummyClass_CLI> sendData, AllComData_CLI<RegistRouteInfo_CLI> getData)
		{
			// Send blocks of 88 bytes hold the 84-byte header plus a 4-byte payload. The 168-byte
			// receive block holds an 84-byte payload. Each Init* call prepares the raw OperatorNew
			// memory before anything writes to it.
			DummyRouteCommand* sendBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			RouteInfoCommand* recvBlock = NativeMethods.InitRouteInfoCommand((RouteInfoCommand*)NativeMethods.OperatorNew(168u));
			// Only the send block carries the route. The receive block keeps what its Init* call
			// gave it until the driver fills it.
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			bool ret = NativeMethods.TdWaterSp_GetDongleDeviceInfo_USB(sendBlock, recvBlock);
			// On a false result getData is left untouched, so it keeps whatever values it held
			// before the call.
			if (ret)
			{
				// The reply payload has the RegistRouteInfo layout. Only serial, group, address
				// and channel are copied out; any hop length or route bytes in it are ignored.
				RegistRouteInfo* reply = (RegistRouteInfo*)((byte*)recvBlock + 84);
				getData.cmdData.SetSerialID(NativeMethods.GetSerialID(reply));
				getData.cmdData.SetGroupID(NativeMethods.GetGroupID(reply));
				getData.cmdData.SetAddrID(NativeMethods.GetAddrID(reply));
				getData.cmdData.SetChannelID(NativeMethods.GetChannelID(reply));
			}
			// Both blocks are freed after the reply has been copied, whether ret is true or false,
			// so no pointer into them may be kept past this line.
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_SetDongleDeviceInfo_USB(AllComData_CLI<RegistRouteInfo_CLI> sendData, AllComData_CLI<DummyClass_CLI> getData)
		{
			// This is the reverse of the Get method: the 168-byte route-info block goes out and
			// the 88-byte payload-less block comes back.
			RouteInfoCommand* sendBlock = NativeMethods.InitRouteInfoCommand((RouteInfoCommand*)NativeMethods.OperatorNew(168u));
			DummyRouteCommand* recvBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			// The payload starts at the same offset 84 that GetDongleDeviceInfo reads. The header
			// says where the command goes, and the payload holds the identity being written.
			SetDeviceIDs((RegistRouteInfo*)((byte*)sendBlock + 84), sendData.cmdData);
			// getData is not read or written. With a DummyRouteCommand reply, the only result is
			// the driver's bool.
			bool ret = NativeMethods.TdWaterSp_SetDongleDeviceInfo_USB(sendBlock, recvBlock);
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_GetDeviceInfo_USB(AllComData_CLI<DummyClass_CLI> sendData, AllComData_CLI<DeviceInfoComData_CLI> getData)
		{
			DummyRouteCommand* sendBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			// 96 = 84 header + a 12-byte DeviceInfoComData payload.
			DeviceInfoCommand* recvBlock = NativeMethods.InitDeviceInfoCommand((DeviceInfoCommand*)NativeMethods.OperatorNew(96u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			bool ret = NativeMethods.TdWaterSp_GetDeviceInfo_USB(sendBlock, recvBlock);
			if (ret)
			{
				DeviceInfoComData* reply = (DeviceInfoComData*)((byte*)recvBlock + 84);
				// The serial is read as the first uint of the payload instead of through an
				// accessor, so this depends on SerialID sitting at offset 0 of DeviceInfoComData.
				getData.cmdData.SetSerialID(*(uint*)reply);
				getData.cmdData.SetGroupID(NativeMethods.GetDeviceInfoGroupID(reply));
				getData.cmdData.SetAddrID(NativeMethods.GetDeviceInfoAddrID(reply));
				getData.cmdData.SetChannelID(NativeMethods.GetDeviceInfoChannelID(reply));
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		/// <summary>
		/// The new group, channel and address travel in the payload; the header holds the route.
		/// </summary>
		public unsafe bool MyTdWaterSp_SetDeviceInfo_USB(AllComData_CLI<RegistRouteInfo_CLI> sendData, AllComData_CLI<DummyClass_CLI> getData)
		{
			RouteInfoCommand* sendBlock = NativeMethods.InitRouteInfoCommand((RouteInfoCommand*)NativeMethods.OperatorNew(168u));
			DummyRouteCommand* recvBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			SetDeviceIDs((RegistRouteInfo*)((byte*)sendBlock + 84), sendData.cmdData);
			bool ret = NativeMethods.TdWaterSp_SetDeviceInfo_USB(sendBlock, recvBlock);
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_GetRSSIInfo_USB(AllComData_CLI<DummyClass_CLI> sendData, AllComData_CLI<RSSIInfoComData_CLI> getData)
		{
			DummyRouteCommand* sendBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			// 660 = 84 + 576, and 576 = 128 From values × 2 bytes + 128 To values × 2 bytes + 64
			// signed RSSI bytes. These are the array lengths in RSSIInfoComData_CLI.
			RSSIInfoCommand* recvBlock = NativeMethods.InitRSSIInfoCommand((RSSIInfoCommand*)NativeMethods.OperatorNew(660u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			bool ret = NativeMethods.TdWaterSp_GetRSSIInfo_USB(sendBlock, recvBlock);
			if (ret)
			{
				RSSIInfoComData* reply = (RSSIInfoComData*)((byte*)recvBlock + 84);
				// The Get* calls return pointers into recvBlock. The setters copy the tables at
				// once, which is needed because recvBlock is deleted a few lines later.
				getData.cmdData.SetFrom(NativeMethods.GetRSSIFrom(reply));
				getData.cmdData.SetTo(NativeMethods.GetRSSITo(reply));
				getData.cmdData.SetRssi(NativeMethods.GetRSSI(reply));
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_CloseBulb_USB(AllComData_CLI<DummyClass_CLI> sendData)
		{
			DummyRouteCommand* sendBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			// Both directions carry no payload, so only the route and the driver's bool matter.
			DummyRouteCommand* recvBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			bool ret = NativeMethods.TdWaterSp_CloseBulb_USB(sendBlock, recvBlock);
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_OpenBulb_USB(AllComData_CLI<Cmd_OpenBulb_CLI> sendData)
		{
			OpenBulbCommand* sendBlock = NativeMethods.InitOpenBulbCommand((OpenBulbCommand*)NativeMethods.OperatorNew(88u));
			DummyRouteCommand* recvBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			// CloseTime is a uint and fills the 4 payload bytes of the 88-byte OpenBulbCommand
			// block.
			NativeMethods.SetCloseTime((Cmd_OpenBulb*)((byte*)sendBlock + 84), sendData.cmdData.GetCloseTime());
			bool ret = NativeMethods.TdWaterSp_OpenBulb_USB(sendBlock, recvBlock);
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		/// <summary>
		/// Entries sit at +12 of the payload with a 10-byte stride: No +0, SprTime +2, SprData +4,
		/// RhData +6, DelayTime +8 (see InitOneSprinklerInfo).
		/// </summary>
		public unsafe bool MyTdWaterSp_SetSprinklerInfo_USB(AllComData_CLI<Cmd_SetSprinklerInfo_CLI> sendData)
		{
			// 716 = 84 + 632, and 632 = 12 bytes of Offset and count + 62 entries × 10 bytes.
			SetSprinklerInfoCommand* sendBlock = NativeMethods.InitSetSprinklerInfoCommand((SetSprinklerInfoCommand*)NativeMethods.OperatorNew(716u));
			DummyRouteCommand* recvBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			Cmd_SetSprinklerInfo* request = (Cmd_SetSprinklerInfo*)((byte*)sendBlock + 84);
			NativeMethods.SetOffset(request, sendData.cmdData.GetOffset());
			// InfoCount is sent exactly as the caller set it, while the loop writes at most 62
			// entries. InfoCount 70 sends a count of 70 with 62 entries filled; a count of 0 or
			// below fills none.
			NativeMethods.SetInfoCount(request, sendData.cmdData.GetInfoCount());
			for (int i = 0; i < sendData.cmdData.GetInfoCount() && i < 62; ++i)
			{
				// Worked offsets: entry 3 starts at 12 + 30 = 42 bytes into the payload, and entry
				// 61 occupies bytes 622 to 631, the last of the 632.
				byte* e = (byte*)request + 12 + i * 10;
				// Only the five value fields are copied. The element's oneSprinklerInfo pointer
				// plays no part in the transfer.
				OneSprinklerInfo_CLI info = sendData.cmdData.Info[i];
				*e = info.No; *(ushort*)(e + 2) = info.SprTime; *(ushort*)(e + 4) = info.SprData; *(e + 6) = info.RhData; *(ushort*)(e + 8) = info.DelayTime;
			}
			bool ret = NativeMethods.TdWaterSp_SetSprinklerInfo_USB(sendBlock, recvBlock);
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		/// <summary>
		/// The reply block carries the InfoCount the caller set on getData; the driver answers
		/// that many entries from SetNum on.
		/// </summary>
		public unsafe bool MyTdWaterSp_GetSprinklerInfo_USB(AllComData_CLI<Cmd_GetSprinklerInfo_Send_CLI> sendData, AllComData_CLI<Cmd_SetSprinklerInfo_CLI> getData)
		{
			// The 4-byte payload of this 88-byte block holds two ushorts, SetNum at +84 and
			// SetCount at +86.
			GetSprinklerInfoCommand* sendBlock = NativeMethods.InitGetSprinklerInfoCommand((GetSprinklerInfoCommand*)NativeMethods.OperatorNew(88u));
			SetSprinklerInfoCommand* recvBlock = NativeMethods.InitSetSprinklerInfoCommand((SetSprinklerInfoCommand*)NativeMethods.OperatorNew(716u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			*(ushort*)((byte*)sendBlock + 84) = sendData.cmdData.Info.GetSetNum();
			*(ushort*)((byte*)sendBlock + 86) = sendData.cmdData.Info.GetSetCount();
			Cmd_SetSprinklerInfo* reply = (Cmd_SetSprinklerInfo*)((byte*)recvBlock + 84);
			// Here the receive block is input as well as output: its InfoCount is written before
			// the driver call.
			NativeMethods.SetInfoCount(reply, getData.cmdData.GetInfoCount());
			bool ret = NativeMethods.TdWaterSp_GetSprinklerInfo_USB(sendBlock, recvBlock);
			if (ret)
			{
				getData.cmdData.SetOffset(NativeMethods.GetOffset(reply));
				// After success, InfoCount becomes the count from the reply, which may differ from
				// the count the caller put in.
				getData.cmdData.SetInfoCount(NativeMethods.GetInfoCount(reply));
				// The same 62-entry cap applies. Info elements past the new count keep their
				// earlier values.
				for (int i = 0; i < getData.cmdData.GetInfoCount() && i < 62; ++i)
				{
					byte* e = (byte*)reply + 12 + i * 10;
					OneSprinklerInfo_CLI info = getData.cmdData.Info[i];
					// The entries are written into the existing OneSprinklerInfo_CLI objects, so
					// references the caller already holds to Info elements see the new values.
					info.No = *e; info.SprTime = *(ushort*)(e + 2); info.SprData = *(ushort*)(e + 4); info.RhData = *(e + 6); info.DelayTime = *(ushort*)(e + 8);
				}
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		public unsafe bool MyTdWaterSp_GetRecState_USB(AllComData_CLI<DummyClass_CLI> sendData, AllComData_CLI<Cmd_GetRecState_CLI> getData)
		{
			DummyRouteCommand* sendBlock = NativeMethods.InitDummyRouteCommand((DummyRouteCommand*)NativeMethods.OperatorNew(88u));
			// 116 = 84 header + a 32-byte Cmd_GetRecState payload.
			GetRecStateCommand* recvBlock = NativeMethods.InitGetRecStateCommand((GetRecStateCommand*)NativeMethods.OperatorNew(116u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			bool ret = NativeMethods.TdWaterSp_GetRecState_USB(sendBlock, recvBlock);
			if (ret)
			{
				// All nine fields are copied independently of each other, so their order does not
				// matter.
				Cmd_GetRecState* reply = (Cmd_GetRecState*)((byte*)recvBlock + 84);
				getData.cmdData.SetCrtTime_Clock(NativeMethods.GetRecStateCrtTime_Clock(reply));
				getData.cmdData.SetDiffTime(NativeMethods.GetRecStateDiffTime(reply));
				getData.cmdData.SetRhPos(NativeMethods.GetRecStateRhPos(reply));
				getData.cmdData.SetLastTime_rh(NativeMethods.GetRecStateLastTime_rh(reply));
				getData.cmdData.SetRecInterval(NativeMethods.GetRecStateRecInterval(reply));
				getData.cmdData.SetSprinklerPos(NativeMethods.GetRecStateSprinklerPos(reply));
				getData.cmdData.SetCrtTime_Progress(NativeMethods.GetRecStateCrtTime_Progress(reply));
				getData.cmdData.SetLastTime_sprinkler(NativeMethods.GetRecStateLastTime_sprinkler(reply));
				getData.cmdData.SetBattery_Remain(NativeMethods.GetRecStateBattery_Remain(reply));
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		/// <summary>
		/// One receive block per element of getAllData (the app passes
		/// DefSPRALLDOWNLOADPACKET_COUNT); log entries sit at +16 with an 8-byte stride.
		/// </summary>
		public unsafe bool MyTdWaterSp_GetSprinklerLoggingAllData_USB(AllComData_CLI<Cmd_GetSprinklerLoggingData_Send_CLI> sendData, AllComData_CLI<Cmd_GetSprinklerLoggingData_Recv_CLI>[] getAllData)
		{
			SprinklerLoggingSendCommand* sendBlock = NativeMethods.InitSprinklerLoggingSendCommand((SprinklerLoggingSendCommand*)NativeMethods.OperatorNew(96u));
			// This allocates an array of native pointers, not the blocks themselves. With 30
			// elements and 8-byte pointers it is 240 bytes. The driver gets only this pointer and
			// no length, so getAllData.Length alone decides how many blocks exist.
			SprinklerLoggingRecvCommand** recvBlocks = (SprinklerLoggingRecvCommand**)NativeMethods.OperatorNew((uint)(getAllData.Length * sizeof(SprinklerLoggingRecvCommand*)));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			Cmd_GetSprinklerLoggingData_Send* request = (Cmd_GetSprinklerLoggingData_Send*)((byte*)sendBlock + 84);
			NativeMethods.SetSprinklerBasePos(request, sendData.cmdData.GetBasePos());
			NativeMethods.SetSprinklerStartPos(request, sendData.cmdData.GetStartPos());
			NativeMethods.SetSprinklerCount(request, sendData.cmdData.GetCount());
			NativeMethods.SetSprinklerEndTime(request, sendData.cmdData.GetEndTime());
			// Each receive block is 580 = 84 + 496 bytes, where 496 = 16 header bytes of the reply
			// + 60 entries × 8 bytes.
			for (int i = 0; i < getAllData.Length; ++i) { recvBlocks[i] = NativeMethods.InitSprinklerLoggingRecvCommand((SprinklerLoggingRecvCommand*)NativeMethods.OperatorNew(580u)); }
			// A single send block with one base, start, count and end time drives the filling of
			// every receive block in one driver call.
			bool ret = NativeMethods.TdWaterSp_GetSprinklerLoggingAllData_USB(sendBlock, recvBlocks);
			for (int i = 0; i < getAllData.Length; ++i)
			{
				Cmd_GetSprinklerLoggingData_Recv* reply = (Cmd_GetSprinklerLoggingData_Recv*)((byte*)recvBlocks[i] + 84);
				// ret is tested inside the loop rather than around it, so every receive block is
				// still freed when the call failed.
				if (ret)
				{
					Cmd_GetSprinklerLoggingData_Recv_CLI d = getAllData[i].cmdData;
					d.SetCrtTime_Clock(NativeMethods.GetSprinklerCrtTime_Clock(reply));
					d.SetCrtTime_Progress(NativeMethods.GetSprinklerCrtTime_Progress(reply));
					d.SetBasePos(NativeMethods.GetSprinklerBasePos(reply));
					d.SetStartPos(NativeMethods.GetSprinklerStartPos(reply));
					d.SetCount(NativeMethods.GetSprinklerCount(reply));
					// All 60 entries are read whatever the reply's Count says. Entry j = 59 starts
					// at 16 + 472 = 488 and ends at 496. Each entry holds the uint time at +0 and
					// the ushort count at +4; bytes +6 and +7 are not read.
					for (int j = 0; j < 60; ++j) { byte* e = (byte*)reply + 16 + j * 8; d.SetlogData(j, *(uint*)e, *(ushort*)(e + 4)); }
				}
				// Each receive block is freed as soon as its data is copied. The pointer array
				// itself is freed together with the send block below.
				NativeMethods.OperatorDelete(recvBlocks[i]);
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlocks);
			return ret;
		}

		/// <summary>
		/// One receive block per element of getAllData (the app passes
		/// DefRHALLDOWNLOADPACKET_COUNT); samples sit at +12 with a 4-byte stride.
		/// </summary>
		public unsafe bool MyTdWaterSp_GetRHLoggingAllData_USB(AllComData_CLI<Cmd_GetRHLoggingData_Send_CLI> sendData, AllComData_CLI<Cmd_GetRHLoggingData_Recv_CLI>[] getAllData)
		{
			RHLoggingSendCommand* sendBlock = NativeMethods.InitRHLoggingSendCommand((RHLoggingSendCommand*)NativeMethods.OperatorNew(96u));
			// The pointer array is sized the same way as in the sprinkler variant: one pointer per
			// element of getAllData.
			RHLoggingRecvCommand** recvBlocks = (RHLoggingRecvCommand**)NativeMethods.OperatorNew((uint)(getAllData.Length * sizeof(RHLoggingRecvCommand*)));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			Cmd_GetRHLoggingData_Send* request = (Cmd_GetRHLoggingData_Send*)((byte*)sendBlock + 84);
			NativeMethods.SetRHBasePos(request, sendData.cmdData.GetBasePos());
			NativeMethods.SetRHStartPos(request, sendData.cmdData.GetStartPos());
			NativeMethods.SetRHCount(request, sendData.cmdData.GetCount());
			NativeMethods.SetRHEndTime(request, sendData.cmdData.GetEndTime());
			// Each block is 576 = 84 + 492 bytes, where 492 = 12 header bytes + 120 samples × 4
			// bytes.
			for (int i = 0; i < getAllData.Length; ++i) { recvBlocks[i] = NativeMethods.InitRHLoggingRecvCommand((RHLoggingRecvCommand*)NativeMethods.OperatorNew(576u)); }
			bool ret = NativeMethods.TdWaterSp_GetRHLoggingAllData_USB(sendBlock, recvBlocks);
			for (int i = 0; i < getAllData.Length; ++i)
			{
				Cmd_GetRHLoggingData_Recv* reply = (Cmd_GetRHLoggingData_Recv*)((byte*)recvBlocks[i] + 84);
				if (ret)
				{
					Cmd_GetRHLoggingData_Recv_CLI d = getAllData[i].cmdData;
					d.SetLastTime(NativeMethods.GetRHLastTime(reply));
					d.SetRecInterval(NativeMethods.GetRHRecInterval(reply));
					d.SetBasePos(NativeMethods.GetRHBasePos(reply));
					d.SetStartPos(NativeMethods.GetRHStartPos(reply));
					d.SetCount(NativeMethods.GetRHCount(reply));
					// Sample j = 119 starts at 12 + 476 = 488 and ends at 492. Its four bytes are
					// taken in order as Rh, Tempr, Geo and Batt.
					for (int j = 0; j < 120; ++j) { byte* e = (byte*)reply + 12 + j * 4; d.SetlogData(j, *e, *(e + 1), *(e + 2), *(e + 3)); }
				}
				NativeMethods.OperatorDelete(recvBlocks[i]);
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlocks);
			return ret;
		}

		public unsafe bool MyTdWaterSp_SetTime_USB(AllComData_CLI<Cmd_SetTime_CLI> sendData, AllComData_CLI<Cmd_GetTime_CLI> getData)
		{
			// Both blocks are 96 = 84 + 12 bytes, which is room for three uint fields.
			SetTimeCommand* sendBlock = NativeMethods.InitSetTimeCommand((SetTimeCommand*)NativeMethods.OperatorNew(96u));
			GetTimeCommand* recvBlock = NativeMethods.InitGetTimeCommand((GetTimeCommand*)NativeMethods.OperatorNew(96u));
			SetRoute((RegistRouteInfo*)sendBlock, sendData.rRoute_CLI);
			Cmd_SetTime* request = (Cmd_SetTime*)((byte*)sendBlock + 84);
			// The request sends set, diff and smr time. The device's answer goes into the separate
			// Cmd_GetTime_CLI in getData, not back into sendData.
			NativeMethods.SetTimeValue(request, sendData.cmdData.GetSetTime());
			NativeMethods.SetDiffTime(request, sendData.cmdData.GetDiffTime());
			NativeMethods.SetSmrTime(request, sendData.cmdData.GetSmrTime());
			bool ret = NativeMethods.TdWaterSp_SetTime_USB(sendBlock, recvBlock);
			if (ret)
			{
				Cmd_GetTime* reply = (Cmd_GetTime*)((byte*)recvBlock + 84);
				getData.cmdData.SetGetTime(NativeMethods.GetTimeValue(reply));
				getData.cmdData.SetDiffTime(NativeMethods.GetDiffTime(reply));
				getData.cmdData.SetSmrTime(NativeMethods.GetSmrTime(reply));
			}
			NativeMethods.OperatorDelete(sendBlock); NativeMethods.OperatorDelete(recvBlock);
			return ret;
		}

		/// <summary>
		/// Both branches reach ___finalize, so the route buffer is freed the same way whether
		/// Dispose or the finalizer runs.
		/// </summary>
		protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
		/// <summary>
		/// SuppressFinalize stops the finalizer from running again once the buffer has been freed
		/// here.
		/// </summary>
		public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }

		/// <summary>
		/// These are public, mutable statics shared by all code. Every WaterSpCLR constructor
		/// rewrites DefMAXHOP_COUNT to 64.
		/// </summary>
		public static int DefMAXHOP_COUNT = 64;
		/// <summary>
		/// The one-byte codes follow one pattern for GEO, TEMPR and RH: 254 for ERR, 255 for END
		/// and 253 for MYEND.
		/// </summary>
		public static byte DefGEOERRDATA = 254;
		public static byte DefTEMPRERRDATA = 254;
		public static byte DefRHERRDATA = 254;
		public static byte DefGEOENDDATA = 255;
		public static byte DefGEOMYENDDATA = 253;
		public static byte DefTEMPRENDDATA = 255;
		public static byte DefTEMPRMYENDDATA = 253;
		public static byte DefRHENDDATA = 255;
		public static byte DefRHMYENDDATA = 253;
		/// <summary>
		/// 60 and 120 equal the per-packet entry counts that the logging methods read and the
		/// logData array lengths of the receive classes.
		/// </summary>
		public static int DefSPRONEDOWNLOAD_COUNT = 60;
		public static int DefRHONEDOWNLOAD_COUNT = 120;
		/// <summary>
		/// 30 packets mean 30 native receive blocks per download call: 30 × 580 = 17,400 bytes for
		/// sprinkler logs and 30 × 576 = 17,280 bytes for RH logs.
		/// </summary>
		public static int DefSPRALLDOWNLOADPACKET_COUNT = 30;
		public static int DefRHALLDOWNLOADPACKET_COUNT = 30;
		/// <summary>
		/// Each four-byte code repeats the byte of the matching END, ERR or MYEND one-byte code in
		/// all four bytes, at the uint width of SprTime.
		/// </summary>
		public static uint DefSPRDOWNLOADEND_DATA = 0xFFFFFFFF;
		public static uint DefSPRDOWNLOADERR_DATA = 0xFEFEFEFE;
		public static uint DefSPRDOWNLOADMYEND_DATA = 0xFDFDFDFD;
		public static ushort DefSPROPENBULBERR_DATA = 0xFFF0;

		/// <summary>
		/// Carries a route (group, channel, hop length, 64 route bytes) and a device identity
		/// (serial, group, address, channel). It serves as the route of every AllComData_CLI and as
		/// the data object of the device-info commands.
		/// </summary>
		public class RegistRouteInfo_CLI : global::System.IDisposable
		{
			~RegistRouteInfo_CLI() { Dispose(false); }
			private uint SerialID;
			private ushort GroupID;
			private ushort AddrID;
			private ushort ChannelID;
			private ushort DeviceID;
			private int HopLength;
			/// <summary>
			/// This array is always 64 bytes from construction until disposal, which is why
			/// SetRoute can copy a fixed 64 bytes.
			/// </summary>
			private byte[] DeviceRoute;
			/// <summary>
			/// This flag is only stored and returned; none of the transfer methods read it.
			/// </summary>
			private bool unique_stat;

			public RegistRouteInfo_CLI() { SerialID = 0; GroupID = 0; AddrID = 0; DeviceID = 0; ChannelID = 0; HopLength = 0; DeviceRoute = new byte[64]; unique_stat = false; }
			private void __dtor() { ___finalize(); }
			/// <summary>
			/// After disposal GetDeviceRoute returns null, and a later SetRoute on this route would
			/// throw a NullReferenceException at the copy loop.
			/// </summary>
			private void ___finalize() { if (DeviceRoute != null) { DeviceRoute = null; } }

			/// <summary>
			/// Serial, address and device IDs are left as they were; only the route-related fields
			/// change.
			/// </summary>
			public void SetRegistRouteInfo(ushort groupID, ushort channelID, int hopLength, byte[] deviceRoute)
			{
				GroupID = groupID;
				ChannelID = channelID;
				HopLength = hopLength;

				// Only HopLength bytes are copied. With hopLength 3, bytes 0 to 2 are replaced and
				// bytes 3 to 63 keep their old values, yet SetRoute still sends all 64. A
				// hopLength above 64, or longer than deviceRoute, throws IndexOutOfRangeException
				// after the three fields are already assigned. A negative value copies nothing.
				for (int i = 0; i < HopLength; ++i)
				{
					DeviceRoute[i] = deviceRoute[i];
				}
			}

			public uint GetSerialID() { return SerialID; }
			public void SetSerialID(uint serialID) { SerialID = serialID; }
			public ushort GetGroupID() { return GroupID; }
			public void SetGroupID(ushort groupID) { GroupID = groupID; }
			public ushort GetAddrID() { return AddrID; }
			public void SetAddrID(ushort addrID) { AddrID = addrID; }
			public ushort GetChannelID() { return ChannelID; }
			public void SetChannelID(ushort channelID) { ChannelID = channelID; }
			public ushort GetDeviceID() { return DeviceID; }
			public void SetDeviceID(ushort deviceID) { DeviceID = deviceID; }
			public int GetHopLength() { return HopLength; }
			/// <summary>
			/// This changes the length without touching the route bytes.
			/// </summary>
			public void SetHopLength(int hopLength) { HopLength = hopLength; }
			/// <summary>
			/// Returns the internal array itself, so bytes the caller writes into it are exactly
			/// what the next SetRoute sends.
			/// </summary>
			public byte[] GetDeviceRoute() { return DeviceRoute; }
			public bool GetUniqueStat() { return unique_stat; }
			public void SetUniqueStat(bool stat) { unique_stat = stat; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Filled only by MyTdWaterSp_GetDeviceInfo_USB. It holds no native memory, so its dispose
		/// path does nothing.
		/// </summary>
		public class DeviceInfoComData_CLI : global::System.IDisposable
		{
			~DeviceInfoComData_CLI() { Dispose(false); }
			private uint SerialID;
			private ushort GroupID;
			private ushort AddrID;
			private ushort ChannelID;

			public DeviceInfoComData_CLI() { SerialID = 0; GroupID = 0; AddrID = 0; ChannelID = 0; }
			private void __dtor() { ___finalize(); }
			private void ___finalize() { }

			public uint GetSerialID() { return SerialID; }
			public void SetSerialID(uint serialID) { SerialID = serialID; }
			public ushort GetGroupID() { return GroupID; }
			public void SetGroupID(ushort groupID) { GroupID = groupID; }
			public ushort GetAddrID() { return AddrID; }
			public void SetAddrID(ushort addrID) { AddrID = addrID; }
			public ushort GetChannelID() { return ChannelID; }
			public void SetChannelID(ushort channelID) { ChannelID = channelID; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		public class RSSIInfoComData_CLI : global::System.IDisposable
		{
			~RSSIInfoComData_CLI() { Dispose(false); }
			private ushort[] From;
			private ushort[] To;
			private sbyte[] Rssi;

			/// <summary>
			/// These lengths (128, 128 and 64) decide how many values SetFrom, SetTo and SetRssi
			/// read from the native pointers.
			/// </summary>
			public RSSIInfoComData_CLI() { From = new ushort[128]; To = new ushort[128]; Rssi = new sbyte[64]; }
			private void __dtor() { ___finalize(); }
			/// <summary>
			/// After disposal the getters return null and the setters throw when they read Length.
			/// </summary>
			private void ___finalize() { if (From != null) { From = null; }
				if (To != null) { To = null; }
				if (Rssi != null) { Rssi = null; } }

			public ushort[] GetFrom() { return From; }
			/// <summary>
			/// Reads a whole table from the pointer (128 values; 64 for Rssi), so the reply carries
			/// every reading of the route.
			/// </summary>
			public unsafe void SetFrom(ushort* from)
			{
				for (int i = 0; i < From.Length; ++i)
				{
					From[i] = *(from + i);
				}
			}
			public ushort[] GetTo() { return To; }
			public unsafe void SetTo(ushort* to)
			{
				for (int i = 0; i < To.Length; ++i)
				{
					To[i] = *(to + i);
				}
			}
			public sbyte[] GetRssi() { return Rssi; }
			public unsafe void SetRssi(sbyte* rssi)
			{
				for (int i = 0; i < Rssi.Length; ++i)
				{
					Rssi[i] = *(rssi + i);
				}
			}

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Pairs a command's data with its route. The new() constraint lets cmdData be created
		/// together with the wrapper, so both parts exist from construction.
		/// </summary>
		public class AllComData_CLI<T> : global::System.IDisposable where T : new()
		{
			~AllComData_CLI() { Dispose(false); }
			/// <summary>
			/// cmdData is public and can be reassigned. Dispose then disposes whatever object it
			/// holds at that time.
			/// </summary>
			public T cmdData = new T();
			/// <summary>
			/// readonly keeps one route object for the whole lifetime of the wrapper, while its
			/// contents stay changeable through SetRegistRouteInfo.
			/// </summary>
			public readonly RegistRouteInfo_CLI rRoute_CLI = new RegistRouteInfo_CLI();

			private void __dtor() { ___finalize(); }
			private void ___finalize()
			{
				// cmdData is disposed only if it implements IDisposable; every nested data class
				// in this type does.
				var disposable = this.cmdData as global::System.IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}

			public void SetRegistRouteInfo(ushort groupID, ushort channelID, int hopLength, byte[] deviceRoute) { rRoute_CLI.SetRegistRouteInfo(groupID, channelID, hopLength, deviceRoute); }

			protected virtual void Dispose(bool disposing)
			{
				// The route is disposed in finally, so it happens even if cmdData's Dispose
				// throws. The finalizer path disposes only cmdData and leaves the route to its own
				// finalizer.
				if (disposing) { try { __dtor(); } finally { ((global::System.IDisposable)rRoute_CLI).Dispose(); } }
				else { ___finalize(); }
			}
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// MyTdWaterSp_SetTime_USB reads the three uint fields through the getters and writes them
		/// into the request payload.
		/// </summary>
		public class Cmd_SetTime_CLI : global::System.IDisposable
		{
			~Cmd_SetTime_CLI() { Dispose(false); }
			private unsafe Cmd_SetTime* cmd_SetTime;
			private uint SetTime;
			private uint DiffTime;
			private uint SmrTime;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_SetTime != null) { NativeMethods.OperatorDelete(cmd_SetTime); cmd_SetTime = null; } }

			/// <summary>
			/// These two pass the held native pointer to NativeMethods and never read SetTime,
			/// DiffTime or SmrTime, so those setters do not change what they return.
			/// </summary>
			public unsafe byte* MemberToArray() { return NativeMethods.SerializeSetTime(cmd_SetTime); }
			public unsafe ushort GetAllSendSize() { return NativeMethods.GetSetTimeSize(cmd_SetTime); }

			public uint GetSetTime() { return SetTime; }
			public void SetSetTime(uint setTime) { SetTime = setTime; }
			public uint GetDiffTime() { return DiffTime; }
			public void SetDiffTime(uint diffTime) { DiffTime = diffTime; }
			public uint GetSmrTime() { return SmrTime; }
			public void SetSmrTime(uint smrTime) { SmrTime = smrTime; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Receives the reply of MyTdWaterSp_SetTime_USB, and only when the driver call returns
		/// true.
		/// </summary>
		public class Cmd_GetTime_CLI : global::System.IDisposable
		{
			~Cmd_GetTime_CLI() { Dispose(false); }
			private unsafe Cmd_GetTime* cmd_GetTime;
			private uint GetTime;
			private uint DiffTime;
			private uint SmrTime;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetTime != null) { NativeMethods.OperatorDelete(cmd_GetTime); cmd_GetTime = null; } }
			public uint GetGetTime() { return GetTime; }
			public void SetGetTime(uint getTime) { GetTime = getTime; }
			public uint GetDiffTime() { return DiffTime; }
			public void SetDiffTime(uint diffTime) { DiffTime = diffTime; }
			public uint GetSmrTime() { return SmrTime; }
			public void SetSmrTime(uint smrTime) { SmrTime = smrTime; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// MyTdWaterSp_OpenBulb_USB reads only CloseTime from this class.
		/// </summary>
		public class Cmd_OpenBulb_CLI : global::System.IDisposable
		{
			~Cmd_OpenBulb_CLI() { Dispose(false); }
			private uint CloseTime;
			private unsafe Cmd_OpenBulb* cmd_OpenBulb;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_OpenBulb != null) { NativeMethods.OperatorDelete(cmd_OpenBulb); cmd_OpenBulb = null; } }
			public uint GetCloseTime() { return CloseTime; }
			public void SetCloseTime(uint closeTime) { CloseTime = closeTime; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// The public fields mirror one 10-byte wire entry; the transfer methods read and write
		/// them directly.
		/// </summary>
		public class OneSprinklerInfo_CLI : global::System.IDisposable
		{
			~OneSprinklerInfo_CLI() { Dispose(false); }
			public byte No;
			public ushort SprTime;
			public ushort SprData;
			public byte RhData;
			public ushort DelayTime;
			/// <summary>
			/// The dispose path frees this pointer. getSize asks NativeMethods about it, and the
			/// transfer loops never touch it.
			/// </summary>
			public unsafe OneSprinklerInfo* oneSprinklerInfo;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (oneSprinklerInfo != null) { NativeMethods.OperatorDelete(oneSprinklerInfo); oneSprinklerInfo = null; } }

			public unsafe int getSize() { return NativeMethods.GetOneSprinklerInfoSize(oneSprinklerInfo); }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Serves as the request data of SetSprinklerInfo and as the reply data of
		/// GetSprinklerInfo.
		/// </summary>
		public class Cmd_SetSprinklerInfo_CLI : global::System.IDisposable
		{
			~Cmd_SetSprinklerInfo_CLI() { Dispose(false); }
			private unsafe Cmd_SetSprinklerInfo* cmd_SetSprinklerInfo;
			private ushort Offset;
			private int InfoCount;
			/// <summary>
			/// The 62 slots match the 62-entry cap in both sprinkler-info methods and are created
			/// up front, so the loops never see a null element.
			/// </summary>
			public OneSprinklerInfo_CLI[] Info = new OneSprinklerInfo_CLI[62];

			public Cmd_SetSprinklerInfo_CLI() { for (int i = 0; i < 62; ++i) { Info[i] = new OneSprinklerInfo_CLI(); } }

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_SetSprinklerInfo != null) { NativeMethods.OperatorDelete(cmd_SetSprinklerInfo); cmd_SetSprinklerInfo = null; }
				// After disposal Info is null, and either sprinkler-info method throws as soon as
				// its loop indexes Info with a count above 0.
				if (Info != null) { for (int i=0; i < 62; ++i) { global::System.IDisposable disposable = this.Info[i] as global::System.IDisposable; if (disposable != null) disposable.Dispose(); }
				Info = null; } }

			public unsafe byte* MemberToArray() { return NativeMethods.SerializeSetSprinklerInfo(cmd_SetSprinklerInfo); }
			public unsafe ushort GetAllSendSize() { return NativeMethods.GetSetSprinklerInfoSize(cmd_SetSprinklerInfo); }
			public ushort GetOffset() { return Offset; }
			public void SetOffset(ushort offset) { Offset = offset; }
			public int GetInfoCount() { return InfoCount; }
			/// <summary>
			/// No range check is done here; the methods' i &lt; 62 bound is the only limit on how
			/// many entries are copied.
			/// </summary>
			public void SetInfoCount(int infoCount) { InfoCount = infoCount; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// SetNum and SetCount are written as two ushorts into the GetSprinklerInfo request
		/// payload.
		/// </summary>
		public class OneSprinklerSendInfo_CLI : global::System.IDisposable
		{
			~OneSprinklerSendInfo_CLI() { Dispose(false); }
			private unsafe OneSprinklerSendInfo* oneSprinklerSendInfo;
			private ushort SetNum;
			private ushort SetCount;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (oneSprinklerSendInfo != null) { NativeMethods.OperatorDelete(oneSprinklerSendInfo); oneSprinklerSendInfo = null; } }
			public ushort GetSetNum() { return SetNum; }
			public void SetSetNum(ushort setNum) { SetNum = setNum; }
			public ushort GetSetCount() { return SetCount; }
			public void SetSetCount(ushort setCount) { SetCount = setCount; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		public class Cmd_GetSprinklerInfo_Send_CLI : global::System.IDisposable
		{
			~Cmd_GetSprinklerInfo_Send_CLI() { Dispose(false); }
			private unsafe Cmd_GetSprinklerInfo_Send* cmd_GetSprinklerInfo_Send;
			/// <summary>
			/// Created with the wrapper, so the request's SetNum and SetCount can be set without
			/// allocating anything first.
			/// </summary>
			public OneSprinklerSendInfo_CLI Info = new OneSprinklerSendInfo_CLI();

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetSprinklerInfo_Send != null) { NativeMethods.OperatorDelete(cmd_GetSprinklerInfo_Send); cmd_GetSprinklerInfo_Send = null; }
				if (Info != null) { global::System.IDisposable disposable = this.Info as global::System.IDisposable; if (disposable != null) disposable.Dispose();Info = null; } }

			public unsafe byte* MemberToArray() { return NativeMethods.SerializeSprinklerInfoSend(cmd_GetSprinklerInfo_Send); }
			public unsafe ushort GetAllSendSize() { return NativeMethods.GetSprinklerInfoSendSize(cmd_GetSprinklerInfo_Send); }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Its field widths mix uint, ushort and byte, and each setter stores the value exactly as
		/// NativeMethods returned it.
		/// </summary>
		public class Cmd_GetRecState_CLI : global::System.IDisposable
		{
			~Cmd_GetRecState_CLI() { Dispose(false); }
			private unsafe Cmd_GetRecState* cmd_GetRecState;
			private uint CrtTime_Clock;
			private uint DiffTime;
			private ushort RhPos;
			private uint LastTime_rh;
			private ushort RecInterval;
			private ushort SprinklerPos;
			private uint CrtTime_Progress;
			private uint LastTime_sprinkler;
			private byte Battery_Remain;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetRecState != null) { NativeMethods.OperatorDelete(cmd_GetRecState); cmd_GetRecState = null; } }
			public uint GetCrtTime_Clock() { return CrtTime_Clock; }
			public void SetCrtTime_Clock(uint crtTime_Clock) { CrtTime_Clock = crtTime_Clock; }
			public uint GetDiffTime() { return DiffTime; }
			public void SetDiffTime(uint diffTime) { DiffTime = diffTime; }
			public ushort GetRhPos() { return RhPos; }
			public void SetRhPos(ushort rhPos) { RhPos = rhPos; }
			public uint GetLastTime_rh() { return LastTime_rh; }
			public void SetLastTime_rh(uint lastTime_rh) { LastTime_rh = lastTime_rh; }
			public ushort GetRecInterval() { return RecInterval; }
			public void SetRecInterval(ushort recInterval) { RecInterval = recInterval; }
			public ushort GetSprinklerPos() { return SprinklerPos; }
			public void SetSprinklerPos(ushort sprinklerPos) { SprinklerPos = sprinklerPos; }
			public uint GetCrtTime_Progress() { return CrtTime_Progress; }
			public void SetCrtTime_Progress(uint crtTime_Progress) { CrtTime_Progress = crtTime_Progress; }
			public uint GetLastTime_sprinkler() { return LastTime_sprinkler; }
			public void SetLastTime_sprinkler(uint lastTime_sprinkler) { LastTime_sprinkler = lastTime_sprinkler; }
			public byte GetBattery_Remain() { return Battery_Remain; }
			public void SetBattery_Remain(byte battery_remain) { Battery_Remain = battery_remain; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// The four fields are copied into the request payload through the SetSprinkler* native
		/// setters.
		/// </summary>
		public class Cmd_GetSprinklerLoggingData_Send_CLI : global::System.IDisposable
		{
			~Cmd_GetSprinklerLoggingData_Send_CLI() { Dispose(false); }
			private unsafe Cmd_GetSprinklerLoggingData_Send* cmd_GetSprinklerLoggingData_Send;
			private ushort BasePos;
			private ushort StartPos;
			private ushort Count;
			private uint EndTime;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetSprinklerLoggingData_Send != null) { NativeMethods.OperatorDelete(cmd_GetSprinklerLoggingData_Send); cmd_GetSprinklerLoggingData_Send = null; } }

			public unsafe byte* MemberToArray() { return NativeMethods.SerializeSprinklerLoggingSend(cmd_GetSprinklerLoggingData_Send); }
			public unsafe ushort GetAllSendSize() { return NativeMethods.GetSprinklerLoggingSendSize(cmd_GetSprinklerLoggingData_Send); }
			public ushort GetBasePos() { return BasePos; }
			public void SetBasePos(ushort basePos) { BasePos = basePos; }
			public ushort GetStartPos() { return StartPos; }
			public void SetStartPos(ushort startPos) { StartPos = startPos; }
			public ushort GetCount() { return Count; }
			public void SetCount(ushort count) { Count = count; }
			public uint GetEndTime() { return EndTime; }
			public void SetEndTime(uint endTime) { EndTime = endTime; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// One 8-byte log entry: a uint time and a ushort count, written through SetlogData.
		/// </summary>
		public class OneSprinklerLoggingData_CLI : global::System.IDisposable
		{
			~OneSprinklerLoggingData_CLI() { Dispose(false); }
			private unsafe OneSprinklerLoggingData* oneSprinklerLoggingData;
			public uint SprTime;
			public ushort SprTimeCount;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (oneSprinklerLoggingData != null) { NativeMethods.OperatorDelete(oneSprinklerLoggingData); oneSprinklerLoggingData = null; } }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// One object per packet: MyTdWaterSp_GetSprinklerLoggingAllData_USB fills the object at
		/// index i from receive block i.
		/// </summary>
		public class Cmd_GetSprinklerLoggingData_Recv_CLI : global::System.IDisposable
		{
			~Cmd_GetSprinklerLoggingData_Recv_CLI() { Dispose(false); }
			private unsafe Cmd_GetSprinklerLoggingData_Recv* cmd_GetSprinklerLoggingData_Recv;
			private uint CrtTime_Clock;
			private uint CrtTime_Progress;
			private ushort BasePos;
			private ushort StartPos;
			private ushort Count;
			/// <summary>
			/// Its 60 slots are created by the constructor, and SetlogData changes them in place
			/// instead of replacing them.
			/// </summary>
			public OneSprinklerLoggingData_CLI[] logData = new OneSprinklerLoggingData_CLI[60];

			public Cmd_GetSprinklerLoggingData_Recv_CLI() { for (int i = 0; i < 60; ++i) { logData[i] = new OneSprinklerLoggingData_CLI(); } }

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetSprinklerLoggingData_Recv != null) { NativeMethods.OperatorDelete(cmd_GetSprinklerLoggingData_Recv); cmd_GetSprinklerLoggingData_Recv = null; }
				if (logData != null) { for (int i=0; i < 60; ++i) { global::System.IDisposable disposable = this.logData[i] as global::System.IDisposable; if (disposable != null) disposable.Dispose(); }
				logData = null; } }

			public uint GetCrtTime_Clock() { return CrtTime_Clock; }
			public void SetCrtTime_Clock(uint crtTime_Clock) { CrtTime_Clock = crtTime_Clock; }
			public uint GetCrtTime_Progress() { return CrtTime_Progress; }
			public void SetCrtTime_Progress(uint crtTime_Progress) { CrtTime_Progress = crtTime_Progress; }
			public ushort GetBasePos() { return BasePos; }
			public void SetBasePos(ushort basePos) { BasePos = basePos; }
			public ushort GetStartPos() { return StartPos; }
			public void SetStartPos(ushort startPos) { StartPos = startPos; }
			public ushort GetCount() { return Count; }
			public void SetCount(ushort count) { Count = count; }
			/// <summary>
			/// logNum must be between 0 and 59. Otherwise an IndexOutOfRangeException is thrown.
			/// </summary>
			public void SetlogData(int logNum, uint sprTime, ushort sprTimeCount) { logData[logNum].SprTime = sprTime; logData[logNum].SprTimeCount = sprTimeCount; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// The four fields are copied into the RH request payload through the SetRH* native
		/// setters.
		/// </summary>
		public class Cmd_GetRHLoggingData_Send_CLI : global::System.IDisposable
		{
			~Cmd_GetRHLoggingData_Send_CLI() { Dispose(false); }
			private unsafe Cmd_GetRHLoggingData_Send* cmd_GetRHLoggingData_Send;
			private ushort BasePos;
			private ushort StartPos;
			private ushort Count;
			private uint EndTime;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetRHLoggingData_Send != null) { NativeMethods.OperatorDelete(cmd_GetRHLoggingData_Send); cmd_GetRHLoggingData_Send = null; } }

			public unsafe byte* MemberToArray() { return NativeMethods.SerializeRHLoggingSend(cmd_GetRHLoggingData_Send); }
			/// <summary>
			/// The size is returned as a byte here, while the other GetAllSendSize methods return
			/// ushort.
			/// </summary>
			public unsafe byte GetAllSendSize() { return NativeMethods.GetRHLoggingSendSize(cmd_GetRHLoggingData_Send); }
			public ushort GetBasePos() { return BasePos; }
			public void SetBasePos(ushort basePos) { BasePos = basePos; }
			public ushort GetStartPos() { return StartPos; }
			public void SetStartPos(ushort startPos) { StartPos = startPos; }
			public ushort GetCount() { return Count; }
			public void SetCount(ushort count) { Count = count; }
			public uint GetEndTime() { return EndTime; }
			public void SetEndTime(uint endTime) { EndTime = endTime; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// One 4-byte RH sample, each value a single byte, the same width as the DefRH*, DefTEMPR*
		/// and DefGEO* one-byte codes.
		/// </summary>
		public class OneRHLoggingData_CLI : global::System.IDisposable
		{
			~OneRHLoggingData_CLI() { Dispose(false); }
			public byte RhData;
			public byte TemprData;
			public byte GeoData;
			public byte BattData;

			public OneRHLoggingData_CLI() { RhData = 0; TemprData = 0; GeoData = 0; BattData = 0; }
			private void __dtor() { ___finalize(); }
			private void ___finalize() { }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		public class Cmd_GetRHLoggingData_Recv_CLI : global::System.IDisposable
		{
			~Cmd_GetRHLoggingData_Recv_CLI() { Dispose(false); }
			private unsafe Cmd_GetRHLoggingData_Recv* cmd_GetRHLoggingData_Recv;
			private uint LastTime;
			private ushort RecInterval;
			private ushort BasePos;
			private ushort StartPos;
			private ushort Count;
			/// <summary>
			/// Its 120 slots are created by the constructor and filled in place by SetlogData.
			/// </summary>
			public OneRHLoggingData_CLI[] logData = new OneRHLoggingData_CLI[120];

			public Cmd_GetRHLoggingData_Recv_CLI() { for (int i = 0; i < 120; ++i) { logData[i] = new OneRHLoggingData_CLI(); } }

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (cmd_GetRHLoggingData_Recv != null) { NativeMethods.OperatorDelete(cmd_GetRHLoggingData_Recv); cmd_GetRHLoggingData_Recv = null; }
				if (logData != null) { for (int i=0; i < 120; ++i) { global::System.IDisposable disposable = this.logData[i] as global::System.IDisposable; if (disposable != null) disposable.Dispose(); }
				logData = null; } }

			public uint GetLastTime() { return LastTime; }
			public void SetLastTime(uint lastTime) { LastTime = lastTime; }
			public ushort GetRecInterval() { return RecInterval; }
			public void SetRecInterval(ushort recInterval) { RecInterval = recInterval; }
			public ushort GetBasePos() { return BasePos; }
			public void SetBasePos(ushort basePos) { BasePos = basePos; }
			public ushort GetStartPos() { return StartPos; }
			public void SetStartPos(ushort startPos) { StartPos = startPos; }
			public ushort GetCount() { return Count; }
			public void SetCount(ushort count) { Count = count; }
			/// <summary>
			/// logNum must be between 0 and 119. Otherwise an IndexOutOfRangeException is thrown.
			/// </summary>
			public void SetlogData(int logNum, byte rhData, byte temprData, byte geoData, byte battData) { logData[logNum].RhData = rhData; logData[logNum].TemprData = temprData; logData[logNum].GeoData = geoData; logData[logNum].BattData = battData; }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};

		/// <summary>
		/// Used as T when a command carries only a route. None of the transfer methods read its
		/// fields; they use only the wrapper's rRoute_CLI.
		/// </summary>
		public class DummyClass_CLI : global::System.IDisposable
		{
			~DummyClass_CLI() { Dispose(false); }
			private unsafe DummyClass* dummyClass;
			private uint blankData;

			private void __dtor() { ___finalize(); }
			private unsafe void ___finalize() { if (dummyClass != null) { NativeMethods.OperatorDelete(dummyClass); dummyClass = null; } }
			public unsafe ushort GetAllSendSize() { return NativeMethods.GetDummySize(dummyClass); }

			protected virtual void Dispose(bool disposing) { if (disposing) { __dtor(); } else { ___finalize(); } }
			public void Dispose() { Dispose(true); global::System.GC.SuppressFinalize(this); }
		};
	};
};
