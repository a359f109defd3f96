/*
 * Binds the kernel32 Sleep call and a set of exports from TdWaterSP_UsbDll.dll, and reads and
 * writes the command structures those exports take through raw byte offsets into unmanaged memory.
 * Every command block begins with an 84-byte route header followed by a payload at offset 84. The
 * header holds a serial ID, group, address and channel IDs, a hop count, a 64-byte route and a
 * state byte at offset 80. A caller runs the matching Init method on a block, fills it through
 * SetRoute and the field setters, passes pointers to an export, and reads the reply with the
 * getters. The Serialize methods pack selected payload fields into buffers from the DLL's own new
 * export, and nothing here releases those buffers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class NativeMethods
{
	/// <summary>
	/// ExactSpelling makes the runtime bind the kernel32 export named exactly Sleep, with no A or W
	/// suffix search; the argument is a delay in milliseconds.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint milliseconds);

	/// <summary>
	/// All exports from this DLL use the cdecl convention, so the caller pops the arguments.
	/// SetLastError lets Marshal.GetLastWin32Error read the thread's error after a call. This
	/// export takes no arguments and returns an unsigned 32-bit value.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern uint TdWaterSp_GetErrorState();

	/// <summary>
	/// The U1 return marshalling reads the native result as a single byte, where zero is false and
	/// any other value is true. Unlike the single-record variant declared next, the receive
	/// argument is a pointer to a pointer.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetRHLoggingAllData_USB(RHLoggingSendCommand* send, RHLoggingRecvCommand** recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetRHLoggingData_USB(RHLoggingSendCommand* send, RHLoggingRecvCommand* recv);

	/// <summary>
	/// Same shape as the RH all-data call above: the send block is passed by pointer, and the
	/// receive side is a pointer to a pointer.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetSprinklerLoggingAllData_USB(SprinklerLoggingSendCommand* send, SprinklerLoggingRecvCommand** recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetSprinklerLoggingData_USB(SprinklerLoggingSendCommand* send, SprinklerLoggingRecvCommand* recv);

	/// <summary>
	/// Both arguments are caller-owned blocks; the send side carries only a route header and a
	/// four-byte dummy payload.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetRecState_USB(DummyRouteCommand* send, GetRecStateCommand* recv);

	/// <summary>
	/// The reply is received into a SetSprinklerInfoCommand block, the same layout that
	/// SetSprinklerInfo later sends.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetSprinklerInfo_USB(GetSprinklerInfoCommand* send, SetSprinklerInfoCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_SetSprinklerInfo_USB(SetSprinklerInfoCommand* send, DummyRouteCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_CloseBulb_USB(DummyRouteCommand* send, DummyRouteCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_OpenBulb_USB(OpenBulbCommand* send, DummyRouteCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetTime_USB(DummyRouteCommand* send, GetTimeCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_SetTime_USB(SetTimeCommand* send, GetTimeCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetRSSIInfo_USB(DummyRouteCommand* send, RSSIInfoCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_SetDeviceInfo_USB(RouteInfoCommand* send, DummyRouteCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetDeviceInfo_USB(DummyRouteCommand* send, DeviceInfoCommand* recv);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_SetDongleDeviceInfo_USB(RouteInfoCommand* send, DummyRouteCommand* recv);

	/// <summary>
	/// Imported from the device DLL rather than the C runtime, so the fill and the copies below run
	/// through that DLL's own exports. The fill value is passed as an int, and count is in bytes.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memset(void* dest, int value, uint count);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool TdWaterSp_GetDongleDeviceInfo_USB(DummyRouteCommand* send, RouteInfoCommand* recv);

	/// <summary>
	/// The max sprinkler and hop counts are read and written only through the native side; this
	/// class keeps no copy of them.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern int TdWaterSp_GetMaxSprinklerCount();

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void TdWaterSp_SetMaxSprinklerCount(int count);

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern int TdWaterSp_GetMaxHopCount();

	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern void TdWaterSp_SetMaxHopCount(int count);

	/// <summary>
	/// Copies count bytes from src to dest; the Serialize methods use it to pack fields one at a
	/// time.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* memcpy(void* dest, void* src, uint count);

	/// <summary>
	/// Releases memory through the DLL's own allocator; it is the counterpart of the new export
	/// below.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p);

	/// <summary>
	/// Allocates size bytes through the DLL. Each Serialize method returns such a buffer and does
	/// not free it.
	/// </summary>
	[global::System.Runtime.InteropServices.DllImport("TdWaterSP_UsbDll.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged)]
	[global::System.Security.SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* @new(uint size);

	/// <summary>
	/// Each composite Init clears the 84-byte route header at offset 0, then initialises the
	/// payload that starts right after it at offset 84. The payload here is a DummyClass, whose
	/// first four bytes are zeroed.
	/// </summary>
	internal unsafe static DummyRouteCommand* InitDummyRouteCommand(DummyRouteCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitDummyClass((DummyClass*)((byte*)t + 84));
		return t;
	}

	/// <summary>
	/// RouteInfoCommand is two route headers back to back, so both the one at 0 and the one at 84
	/// are initialised the same way.
	/// </summary>
	internal unsafe static RouteInfoCommand* InitRouteInfoCommand(RouteInfoCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitRegistRouteInfo((RegistRouteInfo*)((byte*)t + 84));
		return t;
	}

	/// <summary>
	/// The payload is a device-info block whose serial-sized int and group, address and channel
	/// fields are zeroed.
	/// </summary>
	internal unsafe static DeviceInfoCommand* InitDeviceInfoCommand(DeviceInfoCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitDeviceInfo((DeviceInfoComData*)((byte*)t + 84));
		return t;
	}

	/// <summary>
	/// The RSSI payload is 576 bytes, all filled by InitRSSIInfo, so the block must hold 84 + 576 =
	/// 660 bytes.
	/// </summary>
	internal unsafe static RSSIInfoCommand* InitRSSIInfoCommand(RSSIInfoCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitRSSIInfo((RSSIInfoComData*)((byte*)t + 84));
		return t;
	}

	internal unsafe static SetTimeCommand* InitSetTimeCommand(SetTimeCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitSetTime((Cmd_SetTime*)((byte*)t + 84));
		return t;
	}

	internal unsafe static GetTimeCommand* InitGetTimeCommand(GetTimeCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitGetTime((Cmd_GetTime*)((byte*)t + 84));
		return t;
	}

	internal unsafe static OpenBulbCommand* InitOpenBulbCommand(OpenBulbCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitOpenBulb((Cmd_OpenBulb*)((byte*)t + 84));
		return t;
	}

	internal unsafe static SetSprinklerInfoCommand* InitSetSprinklerInfoCommand(SetSprinklerInfoCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitSetSprinklerInfo((Cmd_SetSprinklerInfo*)((byte*)t + 84));
		return t;
	}

	internal unsafe static GetSprinklerInfoCommand* InitGetSprinklerInfoCommand(GetSprinklerInfoCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitSprinklerInfoSend((Cmd_GetSprinklerInfo_Send*)((byte*)t + 84));
		return t;
	}

	internal unsafe static GetRecStateCommand* InitGetRecStateCommand(GetRecStateCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitGetRecState((Cmd_GetRecState*)((byte*)t + 84));
		return t;
	}

	internal unsafe static SprinklerLoggingSendCommand* InitSprinklerLoggingSendCommand(SprinklerLoggingSendCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitSprinklerLoggingSend((Cmd_GetSprinklerLoggingData_Send*)((byte*)t + 84));
		return t;
	}

	internal unsafe static SprinklerLoggingRecvCommand* InitSprinklerLoggingRecvCommand(SprinklerLoggingRecvCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitSprinklerLoggingRecv((Cmd_GetSprinklerLoggingData_Recv*)((byte*)t + 84));
		return t;
	}

	internal unsafe static RHLoggingSendCommand* InitRHLoggingSendCommand(RHLoggingSendCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitRHLoggingSend((Cmd_GetRHLoggingData_Send*)((byte*)t + 84));
		return t;
	}

	internal unsafe static RHLoggingRecvCommand* InitRHLoggingRecvCommand(RHLoggingRecvCommand* t)
	{
		InitRegistRouteInfo((RegistRouteInfo*)t);
		InitRHLoggingRecv((Cmd_GetRHLoggingData_Recv*)((byte*)t + 84));
		return t;
	}

	/// <summary>
	/// Each typed SetRoute overload only casts to the header type and forwards. This is valid
	/// because every one of these command types starts with a RegistRouteInfo at offset 0.
	/// </summary>
	internal unsafe static void SetRoute(DummyRouteCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(RouteInfoCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(SetTimeCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(OpenBulbCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(SetSprinklerInfoCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(GetSprinklerInfoCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(SprinklerLoggingSendCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	internal unsafe static void SetRoute(RHLoggingSendCommand* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		SetRoute((RegistRouteInfo*)t, groupID, channelID, hopLength, deviceRoute);
	}

	/// <summary>
	/// Writes the group ID at 4, the channel ID at 8 and the hop count at 12, and leaves the
	/// serial, address and state fields as they were.
	/// </summary>
	internal unsafe static void SetRoute(RegistRouteInfo* t, ushort groupID, ushort channelID, int hopLength, byte* deviceRoute)
	{
		*(ushort*)((byte*)t + 4) = groupID;
		*(ushort*)((byte*)t + 8) = channelID;
		*(int*)((byte*)t + 12) = hopLength;
		// Copies exactly hopLength bytes of deviceRoute into the 64-byte route area at offset 16.
		// A hopLength of 0 or less copies nothing, and any bytes past hopLength keep the fill
		// written by InitRegistRouteInfo.
		for (int i = 0; i < hopLength; i++)
		{
			*((byte*)t + 16 + i) = *(deviceRoute + i);
		}
	}

	/// <summary>
	/// The unchecked cast keeps the 32-bit pattern unchanged, so an end time above int.MaxValue is
	/// stored bit for bit. The RH send payload is laid out as base position at 0, start position at
	/// 2, count at 4 and end time at 8.
	/// </summary>
	internal unsafe static void SetRHEndTime(Cmd_GetRHLoggingData_Send* t, uint endTime)
	{
		*(int*)((byte*)t + 8) = unchecked((int)endTime);
	}

	/// <summary>
	/// The RH receive payload is read as last time at 0, record interval at 4, base position at 6,
	/// start position at 8 and count at 10.
	/// </summary>
	internal unsafe static ushort GetRHCount(Cmd_GetRHLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 10);
	}

	internal unsafe static ushort GetRHStartPos(Cmd_GetRHLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 8);
	}

	internal unsafe static ushort GetRHBasePos(Cmd_GetRHLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 6);
	}

	internal unsafe static ushort GetRHRecInterval(Cmd_GetRHLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 4);
	}

	/// <summary>
	/// Reads the first four bytes of the receive payload as an unsigned value.
	/// </summary>
	internal unsafe static uint GetRHLastTime(Cmd_GetRHLoggingData_Recv* t)
	{
		return *(uint*)t;
	}

	/// <summary>
	/// The count is narrowed to 16 bits, so only the low half survives. For example, 70000 is
	/// stored as 70000 − 65536 = 4464.
	/// </summary>
	internal unsafe static void SetRHCount(Cmd_GetRHLoggingData_Send* t, uint count)
	{
		*(short*)((byte*)t + 4) = unchecked((short)count);
	}

	internal unsafe static void SetRHStartPos(Cmd_GetRHLoggingData_Send* t, ushort startPos)
	{
		*(ushort*)((byte*)t + 2) = startPos;
	}

	internal unsafe static void SetRHBasePos(Cmd_GetRHLoggingData_Send* t, ushort basePos)
	{
		*(ushort*)t = basePos;
	}

	/// <summary>
	/// The sprinkler send payload has the same layout as the RH one: base at 0, start at 2, count
	/// at 4 and end time at 8.
	/// </summary>
	internal unsafe static void SetSprinklerEndTime(Cmd_GetSprinklerLoggingData_Send* t, uint endTime)
	{
		*(int*)((byte*)t + 8) = unchecked((int)endTime);
	}

	/// <summary>
	/// The sprinkler receive payload has two 32-bit times at 0 and 4, so its base, start and count
	/// fields sit two bytes later than in the RH reply: at 8, 10 and 12.
	/// </summary>
	internal unsafe static ushort GetSprinklerCount(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 12);
	}

	internal unsafe static ushort GetSprinklerStartPos(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 10);
	}

	internal unsafe static ushort GetSprinklerBasePos(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		return *(ushort*)((byte*)t + 8);
	}

	/// <summary>
	/// Reads the 32-bit value at offset 4, right after the clock value read by the next method.
	/// </summary>
	internal unsafe static uint GetSprinklerCrtTime_Progress(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		return *(uint*)((byte*)t + 4);
	}

	internal unsafe static uint GetSprinklerCrtTime_Clock(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		return *(uint*)t;
	}

	internal unsafe static void SetSprinklerCount(Cmd_GetSprinklerLoggingData_Send* t, ushort count)
	{
		*(ushort*)((byte*)t + 4) = count;
	}

	internal unsafe static void SetSprinklerStartPos(Cmd_GetSprinklerLoggingData_Send* t, ushort startPos)
	{
		*(ushort*)((byte*)t + 2) = startPos;
	}

	internal unsafe static void SetSprinklerBasePos(Cmd_GetSprinklerLoggingData_Send* t, ushort basePos)
	{
		*(ushort*)t = basePos;
	}

	/// <summary>
	/// The rec-state layout is: clock at 0, diff time at 4, RH position at 8, RH last time at 12,
	/// record interval at 16, sprinkler position at 18, progress time at 20, sprinkler last time at
	/// 24 and a one-byte battery value at 28.
	/// </summary>
	internal unsafe static byte GetRecStateBattery_Remain(Cmd_GetRecState* t)
	{
		return *((byte*)t + 28);
	}

	internal unsafe static uint GetRecStateLastTime_sprinkler(Cmd_GetRecState* t)
	{
		return *(uint*)((byte*)t + 24);
	}

	internal unsafe static uint GetRecStateCrtTime_Progress(Cmd_GetRecState* t)
	{
		return *(uint*)((byte*)t + 20);
	}

	internal unsafe static ushort GetRecStateSprinklerPos(Cmd_GetRecState* t)
	{
		return *(ushort*)((byte*)t + 18);
	}

	internal unsafe static ushort GetRecStateRecInterval(Cmd_GetRecState* t)
	{
		return *(ushort*)((byte*)t + 16);
	}

	internal unsafe static uint GetRecStateLastTime_rh(Cmd_GetRecState* t)
	{
		return *(uint*)((byte*)t + 12);
	}

	internal unsafe static ushort GetRecStateRhPos(Cmd_GetRecState* t)
	{
		return *(ushort*)((byte*)t + 8);
	}

	internal unsafe static uint GetRecStateDiffTime(Cmd_GetRecState* t)
	{
		return *(uint*)((byte*)t + 4);
	}

	internal unsafe static uint GetRecStateCrtTime_Clock(Cmd_GetRecState* t)
	{
		return *(uint*)t;
	}

	/// <summary>
	/// The set-sprinkler-info payload holds a 32-bit serialized length at 0, a 16-bit offset at 4,
	/// a 32-bit entry count at 8 and then 10-byte entries starting at 12.
	/// </summary>
	internal unsafe static int GetInfoCount(Cmd_SetSprinklerInfo* t)
	{
		return *(int*)((byte*)t + 8);
	}

	/// <summary>
	/// Reads the same 16-bit field that SetOffset writes and that SerializeSetSprinklerInfo copies
	/// first into its output.
	/// </summary>
	internal unsafe static ushort GetOffset(Cmd_SetSprinklerInfo* t)
	{
		return *(ushort*)((byte*)t + 4);
	}

	internal unsafe static void SetOffset(Cmd_SetSprinklerInfo* t, ushort offset)
	{
		*(ushort*)((byte*)t + 4) = offset;
	}

	internal unsafe static void SetInfoCount(Cmd_SetSprinklerInfo* t, int infoCount)
	{
		*(int*)((byte*)t + 8) = infoCount;
	}

	/// <summary>
	/// Stores the close time as the only field of the open-bulb payload, keeping the 32-bit pattern
	/// unchanged.
	/// </summary>
	internal unsafe static void SetCloseTime(Cmd_OpenBulb* t, uint closeTime)
	{
		*(int*)t = unchecked((int)closeTime);
	}

	/// <summary>
	/// The get-time payload is three 32-bit values: the time at 0, the diff time at 4 and the value
	/// read here at 8.
	/// </summary>
	internal unsafe static uint GetSmrTime(Cmd_GetTime* t)
	{
		return *(uint*)((byte*)t + 8);
	}

	internal unsafe static uint GetDiffTime(Cmd_GetTime* t)
	{
		return *(uint*)((byte*)t + 4);
	}

	internal unsafe static uint GetTimeValue(Cmd_GetTime* t)
	{
		return *(uint*)t;
	}

	/// <summary>
	/// The set-time payload uses the same three-slot layout as the get-time reply, so values read
	/// from one can be written into the other slot for slot.
	/// </summary>
	internal unsafe static void SetSmrTime(Cmd_SetTime* t, uint smrTime)
	{
		*(int*)((byte*)t + 8) = unchecked((int)smrTime);
	}

	internal unsafe static void SetDiffTime(Cmd_SetTime* t, uint diffTime)
	{
		*(int*)((byte*)t + 4) = unchecked((int)diffTime);
	}

	internal unsafe static void SetTimeValue(Cmd_SetTime* t, uint setTime)
	{
		*(int*)t = unchecked((int)setTime);
	}

	/// <summary>
	/// Fills the three RSSI arrays with byte value 48. The from table and the to table are each 256
	/// bytes, or 128 16-bit entries, and the third array is 64 signed bytes starting at 512.
	/// </summary>
	internal unsafe static RSSIInfoComData* InitRSSIInfo(RSSIInfoComData* t)
	{
		// Because every byte becomes 48, each 16-bit entry reads back as 48 × 256 + 48 = 12336
		// until the device overwrites it.
		memset(t, 48, 256U);
		memset((byte*)t + 256, 48, 256U);
		memset((byte*)t + 512, 48, 64U);
		return t;
	}

	/// <summary>
	/// Returns a pointer into the block rather than a copy, so it is valid only while the RSSI
	/// block itself is alive.
	/// </summary>
	internal unsafe static sbyte* GetRSSI(RSSIInfoComData* t)
	{
		return (sbyte*)((byte*)t + 512);
	}

	/// <summary>
	/// Points at the second 256-byte table, which is read as 128 unsigned 16-bit entries.
	/// </summary>
	internal unsafe static ushort* GetRSSITo(RSSIInfoComData* t)
	{
		return (ushort*)((byte*)t + 256);
	}

	internal unsafe static ushort* GetRSSIFrom(RSSIInfoComData* t)
	{
		return (ushort*)t;
	}

	/// <summary>
	/// Zeroes the 32-bit field at 0 and the group, address and channel fields at 4, 6 and 8 that
	/// the getters below read.
	/// </summary>
	internal unsafe static DeviceInfoComData* InitDeviceInfo(DeviceInfoComData* t)
	{
		*(int*)t = 0;
		*(short*)((byte*)t + 4) = 0;
		*(short*)((byte*)t + 6) = 0;
		*(short*)((byte*)t + 8) = 0;
		return t;
	}

	internal unsafe static ushort GetDeviceInfoChannelID(DeviceInfoComData* t)
	{
		return *(ushort*)((byte*)t + 8);
	}

	internal unsafe static ushort GetDeviceInfoAddrID(DeviceInfoComData* t)
	{
		return *(ushort*)((byte*)t + 6);
	}

	internal unsafe static ushort GetDeviceInfoGroupID(DeviceInfoComData* t)
	{
		return *(ushort*)((byte*)t + 4);
	}

	/// <summary>
	/// Stores the flag as a single byte at offset 80, the same byte that InitRegistRouteInfo
	/// clears.
	/// </summary>
	internal unsafe static void SetRegistState(RegistRouteInfo* t, [MarshalAs(UnmanagedType.U1)] bool stat)
	{
		*(bool*)((byte*)t + 80) = stat;
	}

	internal unsafe static void SetChannelID(RegistRouteInfo* t, ushort channelID)
	{
		*(ushort*)((byte*)t + 8) = channelID;
	}

	internal unsafe static void SetAddrID(RegistRouteInfo* t, ushort addrID)
	{
		*(ushort*)((byte*)t + 6) = addrID;
	}

	internal unsafe static void SetGroupID(RegistRouteInfo* t, ushort groupID)
	{
		*(ushort*)((byte*)t + 4) = groupID;
	}

	/// <summary>
	/// Unlike SetRoute, the ID setters each touch one field, so a caller can fill a header field by
	/// field.
	/// </summary>
	internal unsafe static void SetSerialID(RegistRouteInfo* t, uint serialID)
	{
		*(int*)t = unchecked((int)serialID);
	}

	/// <summary>
	/// Zeroes every scalar field of the header, including the 16-bit field at 10 that no accessor
	/// here reads. It also clears the state byte at 80.
	/// </summary>
	internal unsafe static RegistRouteInfo* InitRegistRouteInfo(RegistRouteInfo* t)
	{
		*(int*)t = 0;
		*(short*)((byte*)t + 4) = 0;
		*(short*)((byte*)t + 6) = 0;
		*(short*)((byte*)t + 10) = 0;
		*(short*)((byte*)t + 8) = 0;
		*(int*)((byte*)t + 12) = 0;
		*(sbyte*)((byte*)t + 80) = 0;
		// Fills the 64 route bytes from 16 to 79 with value 48. SetRoute later overwrites only the
		// first hop-count bytes of this area.
		memset((byte*)t + 16, 48, 64U);
		return t;
	}

	internal unsafe static ushort GetChannelID(RegistRouteInfo* t)
	{
		return *(ushort*)((byte*)t + 8);
	}

	internal unsafe static ushort GetAddrID(RegistRouteInfo* t)
	{
		return *(ushort*)((byte*)t + 6);
	}

	internal unsafe static ushort GetGroupID(RegistRouteInfo* t)
	{
		return *(ushort*)((byte*)t + 4);
	}

	internal unsafe static uint GetSerialID(RegistRouteInfo* t)
	{
		return *(uint*)t;
	}

	/// <summary>
	/// Returns a constant 8 regardless of the argument; the pointer is never read.
	/// </summary>
	internal unsafe static ushort GetDummySize(DummyClass* t)
	{
		return 8;
	}

	internal unsafe static DummyClass* InitDummyClass(DummyClass* t)
	{
		*(int*)t = 0;
		return t;
	}

	/// <summary>
	/// Clears the four single bytes of one RH logging record.
	/// </summary>
	internal unsafe static OneRHLoggingData* InitOneRHLoggingData(OneRHLoggingData* t)
	{
		*(sbyte*)t = 0;
		*(sbyte*)((byte*)t + 1) = 0;
		*(sbyte*)((byte*)t + 2) = 0;
		*(sbyte*)((byte*)t + 3) = 0;
		return t;
	}

	/// <summary>
	/// Returns a constant 10 without reading t; this is the same figure as the end-time offset 8
	/// plus 2.
	/// </summary>
	internal unsafe static byte GetRHLoggingSendSize(Cmd_GetRHLoggingData_Send* t)
	{
		return 10;
	}

	/// <summary>
	/// Packs base position, start position and count, in that order, into a 6-byte buffer from the
	/// DLL allocator. The end time at offset 8 is not copied, and the caller owns the returned
	/// buffer.
	/// </summary>
	internal unsafe static byte* SerializeRHLoggingSend(Cmd_GetRHLoggingData_Send* t)
	{
		int pos = 0;
		byte* ptr = (byte*)@new(6U);
		memcpy(ptr, t, 2U);
		pos += 2;
		memcpy(ptr + pos, (byte*)t + 2, 2U);
		pos += 2;
		memcpy(ptr + pos, (byte*)t + 4, 2U);
		pos += 2;
		return ptr;
	}

	/// <summary>
	/// Zeroes all four send fields, including the end time, so that a later serialize or send never
	/// reads leftover bytes.
	/// </summary>
	internal unsafe static Cmd_GetRHLoggingData_Send* InitRHLoggingSend(Cmd_GetRHLoggingData_Send* t)
	{
		*(short*)t = 0;
		*(short*)((byte*)t + 2) = 0;
		*(short*)((byte*)t + 4) = 0;
		*(int*)((byte*)t + 8) = 0;
		return t;
	}

	/// <summary>
	/// Clears one sprinkler logging record: a 32-bit value at 0 and a 16-bit value at 4.
	/// </summary>
	internal unsafe static OneSprinklerLoggingData* InitOneSprinklerLoggingData(OneSprinklerLoggingData* t)
	{
		*(int*)t = 0;
		*(short*)((byte*)t + 4) = 0;
		return t;
	}

	/// <summary>
	/// Returns a constant 10 without reading t, matching the RH send size.
	/// </summary>
	internal unsafe static ushort GetSprinklerLoggingSendSize(Cmd_GetSprinklerLoggingData_Send* t)
	{
		return 10;
	}

	/// <summary>
	/// Uses the same packing as the RH send serializer: base, start and count give 6 bytes, the end
	/// time is not included, and the buffer comes from the new export.
	/// </summary>
	internal unsafe static byte* SerializeSprinklerLoggingSend(Cmd_GetSprinklerLoggingData_Send* t)
	{
		int pos = 0;
		byte* ptr = (byte*)@new(6U);
		memcpy(ptr, t, 2U);
		pos += 2;
		memcpy(ptr + pos, (byte*)t + 2, 2U);
		pos += 2;
		memcpy(ptr + pos, (byte*)t + 4, 2U);
		pos += 2;
		return ptr;
	}

	internal unsafe static Cmd_GetSprinklerLoggingData_Send* InitSprinklerLoggingSend(Cmd_GetSprinklerLoggingData_Send* t)
	{
		*(short*)t = 0;
		*(short*)((byte*)t + 2) = 0;
		*(short*)((byte*)t + 4) = 0;
		*(int*)((byte*)t + 8) = 0;
		return t;
	}

	/// <summary>
	/// Zeroes the fields at 8, 12, 16, 18 and 24 and the battery byte at 28. The clock at 0, the
	/// diff time at 4 and the progress time at 20 are left as they were.
	/// </summary>
	internal unsafe static Cmd_GetRecState* InitGetRecState(Cmd_GetRecState* t)
	{
		*(short*)((byte*)t + 8) = 0;
		*(int*)((byte*)t + 12) = 0;
		*(short*)((byte*)t + 16) = 0;
		*(short*)((byte*)t + 18) = 0;
		*(int*)((byte*)t + 24) = 0;
		*(sbyte*)((byte*)t + 28) = 0;
		return t;
	}

	/// <summary>
	/// Returns a constant 8 without reading t, although the serializer below emits 4 bytes.
	/// </summary>
	internal unsafe static ushort GetSprinklerInfoSendSize(Cmd_GetSprinklerInfo_Send* t)
	{
		return 8;
	}

	/// <summary>
	/// Copies the two 16-bit fields at offsets 0 and 2 into a 4-byte buffer from the DLL allocator.
	/// </summary>
	internal unsafe static byte* SerializeSprinklerInfoSend(Cmd_GetSprinklerInfo_Send* t)
	{
		int pos = 0;
		byte* ptr = (byte*)@new(4U);
		memcpy(ptr, t, 2U);
		pos += 2;
		memcpy(ptr + pos, (byte*)t + 2, 2U);
		pos += 2;
		return ptr;
	}

	/// <summary>
	/// The payload is treated as a single OneSprinklerSendInfo at its start, so initialising it
	/// means zeroing those two 16-bit fields.
	/// </summary>
	internal unsafe static Cmd_GetSprinklerInfo_Send* InitSprinklerInfoSend(Cmd_GetSprinklerInfo_Send* t)
	{
		InitOneSprinklerSendInfo((OneSprinklerSendInfo*)t);
		return t;
	}

	internal unsafe static OneSprinklerSendInfo* InitOneSprinklerSendInfo(OneSprinklerSendInfo* t)
	{
		*(short*)t = 0;
		*(short*)((byte*)t + 2) = 0;
		return t;
	}

	/// <summary>
	/// Reads the length that SerializeSetSprinklerInfo stored at offset 0, so that method must run
	/// first. Adding 4 to a length of 26 gives 30, and the result is truncated to 16 bits.
	/// </summary>
	internal unsafe static ushort GetSetSprinklerInfoSize(Cmd_SetSprinklerInfo* t)
	{
		return unchecked((ushort)(*(int*)t + 4));
	}

	/// <summary>
	/// Emits the 2-byte offset and then, for each entry, 8 bytes taken from that entry's 10-byte
	/// slot. The unused bytes at 1 and 7 of each slot are skipped.
	/// </summary>
	internal unsafe static byte* SerializeSetSprinklerInfo(Cmd_SetSprinklerInfo* t)
	{
		byte* ptr = null;
		int pos = 0;
		// entrySize is a fixed 8: the 1 + 2 + 2 + 1 + 2 bytes copied per entry in the loop below.
		int entrySize = GetOneSprinklerInfoSize((OneSprinklerInfo*)((byte*)t + 12));
		// With zero entries nothing is allocated, null is returned and the length at offset 0
		// keeps its old value. Otherwise the length becomes count × 8 + 2; for three entries that
		// is 3 × 8 + 2 = 26.
		if (*(int*)((byte*)t + 8) != 0)
		{
			*(int*)t = *(int*)((byte*)t + 8) * entrySize + 2;
			// The buffer is sized from the length just written, and the returned pointer belongs
			// to the caller.
			ptr = (byte*)@new((uint)(*(int*)t));
			memcpy(ptr + pos, (byte*)t + 4, 2U);
			pos += 2;
			for (int i = 0; i < *(int*)((byte*)t + 8); i++)
			{
				// Entry i starts at 12 + i × 10. For i = 2 that is byte 32 of the payload, whose
				// fields are then read at 32, 34, 36, 38 and 40.
				memcpy(ptr + pos, (byte*)t + 12 + i * 10, 1U);
				pos++;
				memcpy(ptr + pos, (byte*)t + 12 + i * 10 + 2, 2U);
				pos += 2;
				memcpy(ptr + pos, (byte*)t + 12 + i * 10 + 4, 2U);
				pos += 2;
				memcpy(ptr + pos, (byte*)t + 12 + i * 10 + 6, 1U);
				pos++;
				memcpy(ptr + pos, (byte*)t + 12 + i * 10 + 8, 2U);
				pos += 2;
			}
		}
		return ptr;
	}

	/// <summary>
	/// Returns a constant 8 without reading t; this is the packed size of one entry, not its
	/// 10-byte stride in memory.
	/// </summary>
	internal unsafe static int GetOneSprinklerInfoSize(OneSprinklerInfo* t)
	{
		return 8;
	}

	/// <summary>
	/// Marks an entry as unset: byte 0 is cleared, the 16-bit fields at 2, 4 and 8 become all ones
	/// (read unsigned, 65535), and the byte at 6 becomes 255.
	/// </summary>
	internal unsafe static OneSprinklerInfo* InitOneSprinklerInfo(OneSprinklerInfo* t)
	{
		*(sbyte*)t = 0;
		*(short*)((byte*)t + 2) = -1;
		*(short*)((byte*)t + 4) = -1;
		*((byte*)t + 6) = byte.MaxValue;
		*(short*)((byte*)t + 8) = -1;
		return t;
	}

	/// <summary>
	/// The open-bulb payload is a single 32-bit close time, and this clears it.
	/// </summary>
	internal unsafe static Cmd_OpenBulb* InitOpenBulb(Cmd_OpenBulb* t)
	{
		*(int*)t = 0;
		return t;
	}

	/// <summary>
	/// Leaves the get-time payload untouched; its three values are filled by the device reply.
	/// </summary>
	internal unsafe static Cmd_GetTime* InitGetTime(Cmd_GetTime* t)
	{
		return t;
	}

	/// <summary>
	/// Returns a constant 16 without reading t, while SerializeSetTime emits 12 bytes.
	/// </summary>
	internal unsafe static ushort GetSetTimeSize(Cmd_SetTime* t)
	{
		return 16;
	}

	/// <summary>
	/// Copies the time, the diff time and the value at offset 8 as three 4-byte fields into a
	/// 12-byte buffer in memory order.
	/// </summary>
	internal unsafe static byte* SerializeSetTime(Cmd_SetTime* t)
	{
		int pos = 0;
		byte* ptr = (byte*)@new(12U);
		memcpy(ptr, t, 4U);
		pos += 4;
		memcpy(ptr + pos, (byte*)t + 4, 4U);
		pos += 4;
		memcpy(ptr + pos, (byte*)t + 8, 4U);
		pos += 4;
		return ptr;
	}

	/// <summary>
	/// Clears only the time value at offset 0. The diff and the value at 8 must be set through
	/// their setters before SerializeSetTime reads them.
	/// </summary>
	internal unsafe static Cmd_SetTime* InitSetTime(Cmd_SetTime* t)
	{
		*(int*)t = 0;
		return t;
	}
}
