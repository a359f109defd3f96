/*
 * Gives each driver record a fixed byte size with no managed fields, so the records exist only as
 * sized blocks of memory that NativeMethods reads and writes by byte offset. Blocks are requested
 * by byte count through OperatorNew, and the three Init methods reset the payloads that carry
 * arrays, field by field. Each Init returns the pointer it was given, so a call can be chained
 * onto an allocation.
 */
using System.Runtime.InteropServices;

// The driver's native records, as NativeMethods' offset helpers read and write them (sizes: natural C
// alignment of the driver's structs). The *Command blocks are an 84-byte RegistRouteInfo header
// followed by their payload at +84.
[StructLayout(LayoutKind.Sequential, Size = 84)] internal struct RegistRouteInfo { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct DummyClass { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct DeviceInfoComData { }
[StructLayout(LayoutKind.Sequential, Size = 576)] internal struct RSSIInfoComData { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Cmd_SetTime { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Cmd_GetTime { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Cmd_OpenBulb { }
/// <summary>
/// OneSprinklerInfo is the only public record here; its 10 bytes are the stride
/// InitSetSprinklerInfo uses to step through the schedule entries.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 10)] public struct OneSprinklerInfo { }
[StructLayout(LayoutKind.Sequential, Size = 632)] internal struct Cmd_SetSprinklerInfo { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct OneSprinklerSendInfo { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Cmd_GetSprinklerInfo_Send { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct Cmd_GetRecState { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Cmd_GetSprinklerLoggingData_Send { }
[StructLayout(LayoutKind.Sequential, Size = 496)] internal struct Cmd_GetSprinklerLoggingData_Recv { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct OneSprinklerLoggingData { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Cmd_GetRHLoggingData_Send { }
[StructLayout(LayoutKind.Sequential, Size = 492)] internal struct Cmd_GetRHLoggingData_Recv { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct OneRHLoggingData { }
[StructLayout(LayoutKind.Sequential, Size = 88)] internal struct DummyRouteCommand { }
/// <summary>
/// 168 bytes is the 84-byte header plus an 84-byte payload, the same size as RegistRouteInfo
/// itself.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 168)] internal struct RouteInfoCommand { }
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct DeviceInfoCommand { }
[StructLayout(LayoutKind.Sequential, Size = 660)] internal struct RSSIInfoCommand { }
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct SetTimeCommand { }
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct GetTimeCommand { }
[StructLayout(LayoutKind.Sequential, Size = 88)] internal struct OpenBulbCommand { }
/// <summary>
/// 716 = 84-byte header + 632-byte Cmd_SetSprinklerInfo; the reply commands follow the same sum,
/// e.g. 580 = 84 + 496 and 576 = 84 + 492.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 716)] internal struct SetSprinklerInfoCommand { }
[StructLayout(LayoutKind.Sequential, Size = 88)] internal struct GetSprinklerInfoCommand { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct GetRecStateCommand { }
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct SprinklerLoggingSendCommand { }
[StructLayout(LayoutKind.Sequential, Size = 580)] internal struct SprinklerLoggingRecvCommand { }
[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct RHLoggingSendCommand { }
[StructLayout(LayoutKind.Sequential, Size = 576)] internal struct RHLoggingRecvCommand { }

internal partial class NativeMethods
{
	internal unsafe static void* OperatorNew(uint size) { return @new(size); }
	internal unsafe static void OperatorDelete(void* p) { delete(p); }

	/// <summary>
	/// Empties the schedule block: no packed length, offset or entries, and all 62 entries unset.
	/// </summary>
	internal unsafe static Cmd_SetSprinklerInfo* InitSetSprinklerInfo(Cmd_SetSprinklerInfo* t)
	{
		*(int*)t = 0;
		*(short*)((byte*)t + 4) = 0;
		*(int*)((byte*)t + 8) = 0;
		// Entries start at offset 12, after the int at 8; bytes 6 and 7 are padding and are not
		// written. The last entry (i = 61) starts at 12 + 610 = 622 and ends at 632, exactly the
		// struct size.
		for (int i = 0; i < 62; i++)
		{
			InitOneSprinklerInfo((OneSprinklerInfo*)((byte*)t + 12 + i * 10));
		}
		return t;
	}

	/// <summary>
	/// Empties the sprinkler log reply: clocks, positions and count, and its 60 entries.
	/// </summary>
	internal unsafe static Cmd_GetSprinklerLoggingData_Recv* InitSprinklerLoggingRecv(Cmd_GetSprinklerLoggingData_Recv* t)
	{
		*(int*)t = 0;
		*(int*)((byte*)t + 4) = 0;
		*(short*)((byte*)t + 8) = 0;
		*(short*)((byte*)t + 10) = 0;
		*(short*)((byte*)t + 12) = 0;
		// Entries start at 16 because bytes 14 and 15, after the short at 12, are padding and stay
		// untouched; the 60 entries end at 16 + 60 * 8 = 496, the struct size.
		for (int i = 0; i < 60; i++)
		{
			InitOneSprinklerLoggingData((OneSprinklerLoggingData*)((byte*)t + 16 + i * 8));
		}
		return t;
	}

	/// <summary>
	/// Empties the RH log reply: last time, interval, positions and count, and its 120 entries.
	/// </summary>
	internal unsafe static Cmd_GetRHLoggingData_Recv* InitRHLoggingRecv(Cmd_GetRHLoggingData_Recv* t)
	{
		*(int*)t = 0;
		*(short*)((byte*)t + 4) = 0;
		*(short*)((byte*)t + 6) = 0;
		*(short*)((byte*)t + 8) = 0;
		*(short*)((byte*)t + 10) = 0;
		// The four shorts leave no gap, so the 4-byte entries start at 12, and 120 of them end at
		// 12 + 480 = 492, the struct size.
		for (int i = 0; i < 120; i++)
		{
			InitOneRHLoggingData((OneRHLoggingData*)((byte*)t + 12 + i * 4));
		}
		return t;
	}
}
