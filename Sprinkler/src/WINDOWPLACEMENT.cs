/*
 * These structs mirror user32's window placement, point and rectangle types. They use sequential
 * layout so they can be marshalled to and from Win32 calls. They are marked Serializable so a
 * placement can be stored as a setting.
 */
using System;
using System.Runtime.InteropServices;

namespace Sprinkler
{
    /// <summary>
    /// ウィンドウの配置情報（user32 の WINDOWPLACEMENT）です。Settings に保存されます。
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        /// <summary>
        /// Field order and int widths must match the native struct exactly; reordering or retyping
        /// any field breaks the marshalled layout.
        /// </summary>
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }

    /// <summary>user32 の POINT です</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>user32 の RECT です</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
