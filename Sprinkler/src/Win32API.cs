/*
 * Saves and restores a WPF window's position and show state through the Win32 GetWindowPlacement
 * and SetWindowPlacement calls. It keeps one WINDOWPLACEMENT in application settings for each of
 * four window types, and every other window type shares one common setting. SourceInitialized
 * applies the saved placement once the window handle exists, and Close reads the current placement
 * and saves all settings.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;

namespace Sprinkler
{
    public class Win32API
    {
        /// <summary>
        /// These are ShowWindow command values, used only to swap a saved minimized state for the
        /// normal one.
        /// </summary>
        const int SW_SHOWNORMAL = 1;
        const int SW_SHOWMINIMIZED = 2;

        public Win32API(Window owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Must run after the window's Win32 source exists, because WindowInteropHelper.Handle is
        /// zero before that.
        /// </summary>
        public void SourceInitialized()
        {
            WINDOWPLACEMENT wp;
            // The type test needs an exact match, so a subclass of these windows falls through to
            // the shared default setting.
            if (_owner.GetType().Equals(typeof(DetailSettings)))
            {
                wp = Sprinkler.Properties.Settings.Default.WindowPlacement_detailWindow;
            }
            else if (_owner.GetType().Equals(typeof(FloatingMainList)))
            {
                wp = Sprinkler.Properties.Settings.Default.WindowPlacement_FloatMainList;
            }
            else if (_owner.GetType().Equals(typeof(SetSprinklerSettingWindow)))
            {
                wp = Sprinkler.Properties.Settings.Default.WindowPlacement_SprSettings;
            }
            else if (_owner.GetType().Equals(typeof(UnitRegist)))
            {
                wp = Sprinkler.Properties.Settings.Default.WindowPlacement_UnitRegist;
            }
            else
            {
                wp = Sprinkler.Properties.Settings.Default.WindowPlacement;
            }
            // length must hold the struct size or SetWindowPlacement rejects the struct. flags is
            // cleared so that no saved restore flags are applied.
            wp.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
            wp.flags = 0;
            // A window that was saved while minimized reopens in its normal state.
            wp.showCmd = (wp.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : wp.showCmd);
            IntPtr hwnd = new WindowInteropHelper(_owner).Handle;
            SetWindowPlacement(hwnd, ref wp);
        }

        public void Close()
        {
            WINDOWPLACEMENT wp;
            wp = new WINDOWPLACEMENT();
            // The captured placement includes the normal-state rectangle, so a maximized window
            // still stores where it returns to when restored.
            GetWindowPlacement(new WindowInteropHelper(_owner).Handle, out wp);
            if (_owner.GetType().Equals(typeof(DetailSettings)))
            {
                Sprinkler.Properties.Settings.Default.WindowPlacement_detailWindow = wp;
            }
            else if (_owner.GetType().Equals(typeof(FloatingMainList)))
            {
                Sprinkler.Properties.Settings.Default.WindowPlacement_FloatMainList = wp;
            }
            else if (_owner.GetType().Equals(typeof(SetSprinklerSettingWindow)))
            {
                Sprinkler.Properties.Settings.Default.WindowPlacement_SprSettings = wp;
            }
            else if (_owner.GetType().Equals(typeof(UnitRegist)))
            {
                Sprinkler.Properties.Settings.Default.WindowPlacement_UnitRegist = wp;
            }
            else
            {
                Sprinkler.Properties.Settings.Default.WindowPlacement = wp;
            }
            // Save writes every application setting to disk, not only the placement changed here.
            Sprinkler.Properties.Settings.Default.Save();
        }

        [DllImport("user32.dll")]
        static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
        [DllImport("user32.dll")]
        static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        Window _owner;

    }
}
