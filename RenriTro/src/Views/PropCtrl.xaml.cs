/*
 * Shows a horizontally scrolling strip of prop buttons with a hover description popup, and opens a
 * separate send window above a clicked button. The send window is created once the grid has
 * loaded, and clicks do nothing before that. Once created, it is hidden whenever it could end up
 * misplaced or out of context: on scrolling, when the main window moves, resizes or changes state,
 * when this grid's visibility changes, and on the live channel events received through the
 * messenger. Every handler swallows exceptions, so a failure in one leaves the UI as it was.
 */
using GalaSoft.MvvmLight.Messaging;
using ZenterixModuleBase;
using RenriTro.ViewModel;
using MiriTix;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENTERIX;
using Window = System.Windows.Window;

namespace RenriTro.Views
{
    /// <summary>
    /// PropCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PropCtrl : Grid
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern int GetDeviceCaps(IntPtr hDc, int nIndex);

        /// <summary>
        /// Null until Grid_Loaded runs; every handler checks it before use.
        /// </summary>
        private SendPropWnd SendWnd;

        /// <summary>
        /// Supplied by the host. A click opens the send window only when this returns true, and a
        /// null delegate counts as false.
        /// </summary>
        public Func<bool> IsFuncLogin { get; set; }

        public PropCtrl()
        {
            InitializeComponent();
            DataContext = PropSeverViewModel.Instance();
            // This is the popup's initial context only; PropButton_MouseEnter replaces it with the
            // hovered button's item.
            DesPopup.DataContext = PropSeverViewModel.Instance().DefaultItem;

            // Only messages sent with the typeof(ZenterixLiveEventType) token reach this handler.
            Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), obj =>
            {
                try
                {
                    if (obj == ZenterixLiveEventType.ChangeChannelStarting
                        || obj == ZenterixLiveEventType.LoadingStart
                        || obj == ZenterixLiveEventType.OpenChannel)
                    {
                        //切换频道
                        if (SendWnd != null)
                        {
                            SendWnd.Hide();
                        }
                    }
                }
                catch
                {
                }
            });
        }

        private void Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SendWnd!=null)
                {
                    SendWnd.Hide();
                }
            

                // Any open send window is hidden first because it was placed against a button that
                // scrolling moves; each click shifts the offset by 55 units.
                scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset - 55);
            }
            catch
            {
            }
        }

        private void Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SendWnd != null)
                {
                    SendWnd.Hide();
                }

                // Mirrors Left_Click in the other direction.
                scrollProp.ScrollToHorizontalOffset(scrollProp.HorizontalOffset + 55);
            }
            catch
            {
            }
        }

        private void Prop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsFuncLogin?.Invoke()==true)
                {
                    var btn = sender as Button;
                    if (btn == null)
                    {
                        return;
                    }
                    // The description popup is closed so it does not overlap the send window.
                    if (SendWnd != null)
                    {
                        DesPopup.IsOpen = false;

                        // Takes the top-centre of the button in screen pixels, which WPF window
                        // coordinates do not use directly.
                        var ptL = btn.PointToScreen(new Point(btn.ActualWidth / 2, 0));
                        var dpi = GetDPI();
                        // Dividing by the scale converts pixels to window units, then the window
                        // is centred on the button and raised 5 units above it. For example, at
                        // scale 1.5 with a point (960, 600) and a 300×200 window, Left = 640 − 150
                        // = 490 and Top = 400 − 200 − 5 = 195.
                        SendWnd.Left = ptL.X / dpi - SendWnd.Width / 2.0;
                        SendWnd.Top = ptL.Y / dpi - SendWnd.Height - 5;
                        SendWnd.Owner = PropSeverViewModel.Instance().ParentWindow;
                        ZENTERIX.PropsItem item = btn.Tag as ZENTERIX.PropsItem;
                        // The button's Tag carries the item; a Tag of another type passes null.
                        SendWnd.ShowWindow(item);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the screen scale factor relative to 96 units per inch, for example 1.5 when
        /// GetDeviceCaps reports 144. It falls back to 1 if the device context cannot be obtained
        /// or the call throws.
        /// </summary>
        private double GetDPI()
        {
            try
            {
                var hwnd = IntPtr.Zero;
                // A zero window handle asks for the device context of the whole screen, which must
                // be handed back with ReleaseDC once read.
                var hDC = GetDC(hwnd);

                if (hDC != IntPtr.Zero)
                {
                    var DpiX = GetDeviceCaps(hDC, 88);
                    ReleaseDC(IntPtr.Zero, hDC);
                    return DpiX / 96.0;
                }
            }
            catch (Exception)
            {
            }

            return 1;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (scrollProp != null)
                {
                    // Makes the scroll viewer recompute its layout for the grid's new size.
                    scrollProp.InvalidateMeasure();
                }
            }
            catch (Exception)
            {
            }
        }

        private void PropButton_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn == null)
                {
                    return;
                }

                // The popup follows whichever button the pointer is over.
                DesPopup.PlacementTarget = btn;

                var item = btn.Tag as ZENTERIX.PropsItem;
                if (item!=null)
                {
                    DesPopup.DataContext = item;

                    // Closing before opening makes the popup open again at the new target when it
                    // was already open for another button; setting true alone would leave it where
                    // it was.
                    DesPopup.IsOpen = false;
                    DesPopup.IsOpen = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void PropButton_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                DesPopup.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The main window's events are used so the send window, which is positioned in
                // screen coordinates, can be hidden when the main window moves.
                var mwnd = Application.Current.MainWindow;
                if (mwnd != null)
                {
                    mwnd.LocationChanged += MainWnd_LocationChanged;
                    mwnd.StateChanged += MainWnd_StateChanged;
                    mwnd.SizeChanged += MainWnd_SizeChanged;
                }

                // The single send window reused by every later click.
                SendWnd = new SendPropWnd();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the send window on minimise, maximise or restore, since its screen position no
        /// longer matches the button.
        /// </summary>
        private void MainWnd_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (SendWnd != null)
                {
                    SendWnd.Hide();
                }
            }
            catch (Exception)
            {
            }
        }

        private void MainWnd_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (SendWnd != null)
                {
                    SendWnd.Hide();
                }
            }
            catch (Exception)
            {
            }
        }

        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (SendWnd != null)
                {
                    SendWnd.Hide();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the send window whenever this grid becomes hidden or shown.
        /// </summary>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (SendWnd != null)
                {
                    SendWnd.Hide();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
