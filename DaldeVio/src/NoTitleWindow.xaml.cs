/*
 * Base class for borderless windows that rebuilds resizing and maximising through a Win32 message
 * hook, which is added once the handle exists. For WM_NCHITTEST it reports corners and edges
 * within 15 units as resize zones. For WM_GETMINMAXINFO it limits the maximised size to the work
 * area of the nearest monitor and the minimum track size to MinWidth and MinHeight. The
 * constructor reads the screen DPI scale, keeps it for these conversions and also stores it in
 * CenterUtility. A left press on a bare Grid, Border or Window sends a message to the window's own
 * handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace DaldeVio
{
    public class NoTitleWindowBase : Window
    {
        private Point mousePoint;
        private readonly int customBorderThickness = 15;
        private readonly int cornerWidth = 15;
        /// <summary>
        /// Device pixels per DPI-independent unit. It stays 1 if the screen DC cannot be obtained.
        /// </summary>
        private double dDpiScale = 1;
        public NoTitleWindowBase()
        {
            try
            {
                SourceInitialized += NoTitleWindow_SourceInitialized;
                MouseLeftButtonDown += NoTitleWindow_MouseLeftButtonDown;

                IntPtr ptrSrcContext1 = Win32.GetDC(IntPtr.Zero);
                if (ptrSrcContext1 != IntPtr.Zero)
                {
                    int nCapsLogpixelsx = Win32.GetDeviceCaps(ptrSrcContext1, 88);
                    Win32.ReleaseDC(IntPtr.Zero, ptrSrcContext1);
                    dDpiScale = nCapsLogpixelsx / 96.0;
                    CenterUtility.dDpiScale = dDpiScale;
                }
            }
            catch
            {}
        }

        private void NoTitleWindow_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                HwndSource ptr = HwndSource.FromHwnd((new WindowInteropHelper(this)).Handle);
                if (ptr != null)
                {
                    ptr.AddHook(WndProc);
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Every other message, and any exception, returns zero with handled untouched, so WPF
        /// processes the message as usual.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                switch (msg)
                {
                    case Win32.WM_GETMINMAXINFO:
                        WmGetMinMaxInfo(hwnd, lParam);
                        handled = true;
                        break;

                    case Win32.WM_NCHITTEST:
                        return WmNCHitTest(lParam, ref handled);
                }
                return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        private IntPtr WmNCHitTest(IntPtr lParam, ref bool handled)
        {
            try
            {
                // A maximised window offers no resize zones and leaves the hit test to WPF.
                if (WindowState == WindowState.Maximized)
                {
                    return IntPtr.Zero;
                }

                // lParam packs the screen cursor as two signed 16-bit values, x low and y high.
                // The short casts keep negative coordinates on monitors to the left of or above
                // the primary one. Dividing by the scale gives units comparable with Left and Top,
                // so x 330 at a scale of 1.5 becomes 220.
                mousePoint.X = ((short)(((int)lParam) & 0xFFFF)) / dDpiScale;
                mousePoint.Y = ((short)(((int)lParam) >> 16)) / dDpiScale;

                handled = true;

                // Corners are tested before edges, so a point within 15 units of both the top and
                // the left edge resizes diagonally.
                if (Math.Abs(mousePoint.Y - Top) <= cornerWidth && Math.Abs(mousePoint.X - Left) <= cornerWidth)
                {
                    return new IntPtr(Win32.HT_TOPLEFT);
                }
                if (Math.Abs(ActualHeight + Top - mousePoint.Y) <= cornerWidth && Math.Abs(mousePoint.X - Left) <= cornerWidth)
                {
                    return new IntPtr(Win32.HT_BOTTOMLEFT);
                }
                if (Math.Abs(mousePoint.Y - Top) <= cornerWidth && Math.Abs(ActualWidth + Left - mousePoint.X) <= cornerWidth)
                {
                    return new IntPtr(Win32.HT_TOPRIGHT);
                }
                if (Math.Abs(ActualWidth + Left - mousePoint.X) <= cornerWidth && Math.Abs(ActualHeight + Top - mousePoint.Y) <= cornerWidth)
                {
                    return new IntPtr(Win32.HT_BOTTOMRIGHT);
                }

                if (Math.Abs(mousePoint.X - Left) <= customBorderThickness)
                {
                    return new IntPtr(Win32.HT_LEFT);
                }
                if (Math.Abs(ActualWidth + Left - mousePoint.X) <= customBorderThickness)
                {
                    return new IntPtr(Win32.HT_RIGHT);
                }
                if (Math.Abs(mousePoint.Y - Top) <= customBorderThickness)
                {
                    return new IntPtr(Win32.HT_TOP);
                }
                if (Math.Abs(ActualHeight + Top - mousePoint.Y) <= customBorderThickness)
                {
                    return new IntPtr(Win32.HT_BOTTOM);
                }
                // Inside the bands nothing is claimed, so WPF runs its normal hit test.
                handled = false;
                return IntPtr.Zero;
            }
            catch
            {}
            return IntPtr.Zero;
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            try
            {
                // The maximised size is the work area of the monitor nearest the window, so a
                // maximised borderless window does not cover that monitor's taskbar.
                Win32.MINMAXINFO mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));

                WindowInteropHelper windowHwnd = new WindowInteropHelper(this);
                IntPtr monitor = Win32.MonitorFromWindow(windowHwnd.Handle, Win32.MONITOR_DEFAULTTONEAREST);
                Win32.MONITORINFOEX monitorInfo = new Win32.MONITORINFOEX();
                monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
                Win32.GetMonitorInfo(new HandleRef(this, monitor), monitorInfo);

                HwndSource hwndSource = HwndSource.FromHwnd(windowHwnd.Handle);
                if (hwndSource == null) return;
                if (hwndSource.CompositionTarget == null) return;
                Matrix martrix = hwndSource.CompositionTarget.TransformFromDevice;

                Win32.RECT rc = monitorInfo.rcWork;
                // The work area is converted from device pixels to units, then multiplied back by
                // the scale. MinWidth and MinHeight are converted to device pixels, so MinWidth
                // 1220 at a scale of 1.5 gives a minimum track width of 1830.
                Point maxSize = martrix.Transform(new Point(rc.Right - rc.Left, rc.Bottom - rc.Top));
                Point minSize = hwndSource.CompositionTarget.TransformToDevice.Transform(new Point(this.MinWidth, this.MinHeight));

                mmi.ptMaxSize.x = (int)(maxSize.X * dDpiScale);
                mmi.ptMaxSize.y = (int)(maxSize.Y * dDpiScale);
                mmi.ptMaxPosition.x = 0;
                mmi.ptMaxPosition.y = 0;
                mmi.ptMinTrackSize.x = (int)minSize.X;
                mmi.ptMinTrackSize.y = (int)minSize.Y;

                // Writing the struct back is what applies the limits. The early returns above
                // leave the system's own values.
                Marshal.StructureToPtr(mmi, lParam, true);
            }
            catch
            {}
        }

        private void NoTitleWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only presses that land directly on a Grid, a Border or the window itself
                // qualify, so buttons and text keep their own clicks.
                if (e.OriginalSource is Grid || e.OriginalSource is Border || e.OriginalSource is Window)
                {
                    WindowInteropHelper helper = new WindowInteropHelper(this);
                    if (helper != null)
                    {
                        IntPtr hwnd = helper.Handle;
                        Win32.SendMessage(helper.Handle, 0x00A1, 2, 0);
                    }
                }
            }
            catch
            {}
        }
    }
}
