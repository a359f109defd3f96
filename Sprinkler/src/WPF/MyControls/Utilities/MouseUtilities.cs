/*
 * Gets the mouse position from the Win32 API, independent of WPF mouse capture or events, and
 * converts it into the coordinates of a given visual.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace WPF.MyControls.Utilities
{
    /// <summary>マウス関連のユーティリティクラス</summary>
    public class MouseUtilities
    {
        /// <summary>スクリーン座標</summary>
        private struct Win32Point
        {
            /// <summary>
            /// Two sequential ints, matching the layout of the Win32 POINT that GetCursorPos fills.
            /// </summary>
            public int X;
            public int Y;
        }

        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        /// <summary>指定したビジュアルを基準としたマウス位置を返す</summary>
        /// <param name="relativeTo">基準となるビジュアル</param>
        /// <returns>マウス位置</returns>
        public static Point GetMousePosition(Visual relativeTo)
        {
            Win32Point mouse = new Win32Point();
            GetCursorPos(ref mouse);
            // The cursor position is in screen pixels. PointFromScreen throws
            // InvalidOperationException if relativeTo is not connected to a presentation source.
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }
    }
}
