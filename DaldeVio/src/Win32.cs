/*
 * Holds constants, structures and imports for a borderless window. Hit-test codes answer
 * WM_NCHITTEST so its edges resize, and the min-max and monitor structures let WM_GETMINMAXINFO
 * fit a maximized window to the monitor's work area.
 */
using System;
using System.Runtime.InteropServices;

namespace DaldeVio
{
    /// <summary>
    /// The user32/gdi32/kernel32 calls, messages and structures that NoTitleWindowBase, MainWindow
    /// and BulletCtrl use.
    /// </summary>
    public static class Win32
    {
        public const int WM_GETMINMAXINFO = 0x0024;
        public const int WM_NCHITTEST = 0x0084;
        /// <summary>
        /// Returning one of these from WM_NCHITTEST makes a drag resize from that edge or corner.
        /// </summary>
        public const int HT_LEFT = 10;
        public const int HT_RIGHT = 11;
        public const int HT_TOP = 12;
        public const int HT_TOPLEFT = 13;
        public const int HT_TOPRIGHT = 14;
        public const int HT_BOTTOM = 15;
        public const int HT_BOTTOMLEFT = 16;
        public const int HT_BOTTOMRIGHT = 17;
        /// <summary>
        /// Makes MonitorFromWindow return the nearest monitor instead of null when the window lies
        /// on none.
        /// </summary>
        public const int MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            /// <summary>
            /// The fields are in native order; ptMaxSize and ptMaxPosition give the maximized size
            /// and top-left, and the track sizes give the drag limits.
            /// </summary>
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// A class, so it marshals by reference; cbSize is set from its own marshaled size before
        /// GetMonitorInfo reads it, and the 32-char device name matches the native array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 4)]
        public class MONITORINFOEX
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFOEX));
            public RECT rcMonitor = new RECT();
            /// <summary>
            /// The work area leaves out the taskbar and docked bars.
            /// </summary>
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szDevice = new char[32];
        }

        /// <summary>
        /// Each DC taken with GetDC must be given back through ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out] MONITORINFOEX info);

        /// <summary>
        /// Milliseconds since startup as a uint; it wraps to zero after about 49.7 days.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();
    }
}
