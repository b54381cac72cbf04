/*
 * Gives a borderless WPF window the resizing, dragging and maximize behaviour that a standard
 * caption and frame would supply. The constructor reads the screen DPI once into dDpiScale and
 * shares it with CenterUtility. Once the native handle exists, a hook sends WM_GETMINMAXINFO to a
 * handler that sizes the maximized window to the monitor work area, and WM_NCHITTEST to a handler
 * that reports resize edges and corners. A left click on background elements becomes a caption
 * drag. StateChanged removes the 5-unit border when maximized and restores it otherwise, so the
 * visible border matches the band the hit test treats as resizable.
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
    /// <summary>
    /// 窗口基类，用于改变隐藏标题栏后的窗口Chrome
    /// </summary>
    public class NoTitleWindowBase : Window
    {
        /// <summary>
        /// Last pointer position from WM_NCHITTEST, converted to device-independent units so it can
        /// be compared directly with Left and Top.
        /// </summary>
        private Point mousePoint; //点击鼠标相对窗口的位置
        /// <summary>
        /// Width of the edge band, in device-independent units, that acts as a resize edge; also
        /// applied as the window's BorderThickness whenever it is not maximized.
        /// </summary>
        private readonly int customBorderThickness = 5; //没有标题栏后窗口的边宽
        /// <summary>
        /// Size of the square at each corner that resizes diagonally; since it is larger than the
        /// edge band, corners take priority near the point where two edges meet.
        /// </summary>
        private readonly int cornerWidth = 6; //没有标题栏后窗口的边缘宽
        /// <summary>
        /// Screen DPI divided by 96; stays 1 when the DPI cannot be read.
        /// </summary>
        private double dDpiScale = 1;
        public NoTitleWindowBase()
            : base()
        {
            try
            {
                this.SourceInitialized += new EventHandler(NoTitleWindow_SourceInitialized);
                this.StateChanged += new EventHandler(NoTitleWindow_StateChanged);
                this.MouseLeftButtonDown += new MouseButtonEventHandler(NoTitleWindow_MouseLeftButtonDown);

                // GetDC with a null window handle returns the whole screen's device context, which
                // is released right after the DPI is read. Example: 144 DPI gives a scale of 1.5.
                IntPtr hdc = Win32.GetDC(IntPtr.Zero);
                if (hdc != IntPtr.Zero)
                {
                    int logpixelsx = Win32.GetDeviceCaps(hdc, (int)Win32.DeviceCaps.LOGPIXELSX);
                    Win32.ReleaseDC(IntPtr.Zero, hdc);
                    dDpiScale = logpixelsx / 96.0;
                    CenterUtility.dDpiScale = dDpiScale;
                }
            }
            catch { }
        }

        /// <summary>
        /// 窗口初始化，添加窗口过程函数WndProc
        /// </summary>
        private void NoTitleWindow_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // The hook can only be added once the native window exists, which is why this runs
                // on SourceInitialized and not in the constructor.
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                if (null != source)
                {
                    source.AddHook(new HwndSourceHook(WndProc));
                }
            }
            catch { }
        }

        /// <summary>
        /// 窗口过程函数
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                switch (msg)
                {
                    case Win32.WM_GETMINMAXINFO:
                        //收到WM_GETMINMAXINFO消息，调用WmGetMinMaxInfo函数，改变最大化后窗口的位置和大小
                        WmGetMinMaxInfo(hwnd, lParam);
                        // Marking the message handled keeps default processing from overwriting
                        // the sizes written into the structure.
                        handled = true;
                        break;
                    case Win32.WM_NCHITTEST:
                        //收到WM_NCHITTEST消息，调用WmNCHitTest函数，改变拉伸方向
                        return WmNCHitTest(lParam, ref handled);
                }
                // Other messages return zero with handled left false, so WPF processes them
                // normally.
                return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// 收到WM_NCHITTEST消息时，该消息拦截鼠标左键在窗体边沿行为，改变其义为拉伸窗体
        /// </summary>
        private IntPtr WmNCHitTest(IntPtr lParam, ref bool handled)
        {
            try
            {
                // While maximized no edge is resizable, and handled stays false so default hit
                // testing applies.
                if (this.WindowState == WindowState.Maximized)
                {
                    //最大化时直接返回
                    return IntPtr.Zero;
                }

                //获得鼠标位置
                mousePoint.X = (short)(lParam.ToInt32() & 0xffff) / dDpiScale;
                // lParam packs the screen x in its low 16 bits and y in its high 16 bits, both
                // signed so positions on monitors left of or above the primary one stay negative;
                // dividing by the scale turns pixels into the units of Left and Top, e.g. pixel
                // 300 at scale 1.5 becomes 200.
                mousePoint.Y = (short)(lParam.ToInt32() >> 16) / dDpiScale;
                // Set before the checks so every matching case returns as handled; reset below
                // when the pointer is over none of the bands.
                handled = true;
                // Corners are tested before edges: with cornerWidth 6 and a border of 5, a point 3
                // units from both the left and the top edge returns HTTOPLEFT rather than HTLEFT.
                if (Math.Abs(mousePoint.Y - Top) <= cornerWidth && Math.Abs(mousePoint.X - Left) <= cornerWidth)
                {
                    //左上角
                    return new IntPtr((int)Win32.HitTest.HTTOPLEFT);
                }
                // ActualHeight + Top is the bottom edge and ActualWidth + Left the right edge;
                // each check uses the absolute distance, so the band reaches both inside and
                // outside the edge.
                if (Math.Abs(ActualHeight + Top - mousePoint.Y) <= cornerWidth && Math.Abs(mousePoint.X - Left) <= cornerWidth)
                {
                    //左下角
                    return new IntPtr((int)Win32.HitTest.HTBOTTOMLEFT);
                }
                if (Math.Abs(mousePoint.Y - Top) <= cornerWidth && Math.Abs(ActualWidth + Left - mousePoint.X) <= cornerWidth)
                {
                    //右上角
                    return new IntPtr((int)Win32.HitTest.HTTOPRIGHT);
                }
                if (Math.Abs(ActualWidth + Left - mousePoint.X) <= cornerWidth && Math.Abs(ActualHeight + Top - mousePoint.Y) <= cornerWidth)
                {
                    //右下角
                    return new IntPtr((int)Win32.HitTest.HTBOTTOMRIGHT);
                }
                if (Math.Abs(mousePoint.X - Left) <= customBorderThickness)
                {
                    //左边
                    return new IntPtr((int)Win32.HitTest.HTLEFT);
                }
                if (Math.Abs(ActualWidth + Left - mousePoint.X) <= customBorderThickness)
                {
                    //右边
                    return new IntPtr((int)Win32.HitTest.HTRIGHT);
                }
                if (Math.Abs(mousePoint.Y - Top) <= customBorderThickness)
                {
                    //上边
                    return new IntPtr((int)Win32.HitTest.HTTOP);
                }
                if (Math.Abs(ActualHeight + Top - mousePoint.Y) <= customBorderThickness)
                {
                    //下边
                    return new IntPtr((int)Win32.HitTest.HTBOTTOM);
                }
                // Interior points go to the default handler, so WPF content still receives mouse
                // input there.
                handled = false;
                return IntPtr.Zero;
            }
            catch
            { }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 处理WM_GETMINMAXINFO消息，使窗口最大化时不遮挡任务栏，并且完美适应屏幕分辨率
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            try
            {
                // Reads the structure the system supplied through lParam; the edited copy is
                // written back at the end.
                Win32.MINMAXINFO mmi = (Win32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32.MINMAXINFO));
                WindowInteropHelper wih = new WindowInteropHelper(this);
                // The nearest monitor is used, so the window maximizes onto the screen it
                // currently occupies when there are several.
                IntPtr hMonitor = Win32.MonitorFromWindow(wih.Handle, (int)Win32.DefaultMonitor.DEFAULTTONEAREST);
                Win32.MONITORINFOEX monitorInfo = new Win32.MONITORINFOEX();
                monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
                Win32.GetMonitorInfo(new HandleRef(this, hMonitor), monitorInfo);
                HwndSource hwndSource = HwndSource.FromHwnd(wih.Handle);
                if (hwndSource == null)
                    return;
                // Without a composition target there is no device transform, so the system
                // defaults are left unchanged.
                if (hwndSource.CompositionTarget == null)
                {
                    return;
                }
                Matrix matrix = hwndSource.CompositionTarget.TransformFromDevice;
                Win32.RECT workingArea = monitorInfo.rcWork;
                // rcWork excludes the taskbar. Its pixel size is converted to device-independent
                // units here and multiplied back by dDpiScale below. Example: a 1920x1040 work
                // area at scale 1.5 becomes 1280x693.33, then 1920x1040 again.
                Point maxWH = matrix.Transform(new Point(workingArea.Right - workingArea.Left, workingArea.Bottom - workingArea.Top));
                Point minWH = hwndSource.CompositionTarget.TransformToDevice.Transform(new Point(this.MinWidth, this.MinHeight));

                mmi.ptMaxSize.x = (int)(maxWH.X * dDpiScale);
                mmi.ptMaxSize.y = (int)(maxWH.Y * dDpiScale);
                // ptMaxPosition is relative to the monitor, so 0,0 places the maximized window at
                // the work area's top-left corner.
                mmi.ptMaxPosition.x = 0;
                mmi.ptMaxPosition.y = 0;
                // MinWidth and MinHeight are in device-independent units and are converted to
                // pixels, so dragging cannot shrink the window below them.
                mmi.ptMinTrackSize.x = (int)(minWH.X);
                mmi.ptMinTrackSize.y = (int)(minWH.Y);
                // Copies the edited values back into the system's buffer; without this the changes
                // would not take effect.
                Marshal.StructureToPtr(mmi, lParam, true);
            }
            catch { }
        }

        /// <summary>
        /// 鼠标左键按下响应函数, 用于拖动窗口
        /// </summary>
        private void NoTitleWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only clicks on plain layout surfaces start a drag, so buttons, text boxes and
                // other controls keep their own mouse handling.
                if (e.OriginalSource is Grid || e.OriginalSource is Border || e.OriginalSource is Window)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(this);
                    // A non-client button-down with HTCAPTION makes the system run its own move
                    // loop, as if the caption had been pressed.
                    Win32.SendMessage(wih.Handle, Win32.WM_NCLBUTTONDOWN, (int)Win32.HitTest.HTCAPTION, 0);
                }
            }
            catch { }
        }

        /// <summary>
        /// 窗口状态改变响应函数, 用于最大化时去掉边缘宽度设置, 还原状态设置边宽
        /// </summary>
        private void NoTitleWindow_StateChanged(object sender, EventArgs e)
        {
            try
            {
                // The border width matches customBorderThickness, so the visible frame lines up
                // with the resize band; a maximized window has no resize band and no border.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.BorderThickness = new Thickness(0);
                }
                else
                {
                    this.BorderThickness = new Thickness(customBorderThickness);
                }
            }
            catch { }
        }
    }
}
