/*
 * Shows a history popup beside the navigation button after the pointer rests on it for a while,
 * and hides it shortly after the pointer leaves. Grid_Loaded creates the popup, and both mouse
 * handlers reuse it. The handlers share hover flags on the NavbarViewModel singleton; the popup
 * stays open while either flag is set. Every step runs inside an empty catch, so failures are
 * silently ignored.
 */
using System;
using System.Windows.Controls;
using MiriTix;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// Interaction logic for SubHistoryLayout.xaml
    /// </summary>
    public partial class SubHistoryLayout : Grid
    {
        /// <summary>
        /// Created in Grid_Loaded; if that fails it stays null, and the handlers' calls on it throw
        /// into their empty catch blocks.
        /// </summary>
        HistoryPopup popWin;

        public SubHistoryLayout()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popWin = new HistoryPopup();
                // Runs on Loaded so Window.GetWindow can find the hosting window to use as owner.
                popWin.Owner = Window.GetWindow(this);
            }
            catch
            {
            }
        }

        private async void NavRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Shows nothing while there is no record list or it is empty; returning here also
                // skips setting bHistoryBtnHover below.
                if (NavbarViewModel.Instance().HistoryVM.vHistoryRecord == null ||
                    NavbarViewModel.Instance().HistoryVM.vHistoryRecord.vRecords == null)
                {
                    return;
                }
                if (NavbarViewModel.Instance().HistoryVM.vHistoryRecord.vRecords.Count <= 0)
                {
                    return;
                }

                // After the wait, the popup opens only if the pointer is still strictly inside the
                // button, so a quick pass over it does nothing.
                await Task.Delay(600);

                Control ctl = sender as Control;
                Point pos = Mouse.GetPosition(ctl);
                if (pos.X > 0 && pos.Y > 0 && pos.X < ctl.ActualWidth && pos.Y < ctl.ActualHeight)
                {
                    if (!popWin.IsVisible)
                    {
                        Point screenPos = ctl.PointToScreen(new Point(0, 0));
                        // The screen point is divided by CenterUtility.dDpiScale before use, then
                        // shifted right by the button width minus 5.
                        popWin.Left = (screenPos.X / CenterUtility.dDpiScale) + ctl.ActualWidth - 5;

                        int iCount = NavbarViewModel.Instance().HistoryVM.vHoverList.Count;
                        if (iCount == 0)
                        {
                            popWin.Top = (screenPos.Y / CenterUtility.dDpiScale) + 2 * ctl.Height - 217;
                        }
                        else
                        {
                            // Height grows by 30 per hover entry from 117, capped at 395: 3
                            // entries give 207, so Top is screen Y plus 2*Height minus 197.
                            int iHeiht = Math.Min(iCount * 30 + 117, 395);
                            popWin.Top = (screenPos.Y / CenterUtility.dDpiScale) + 2 * ctl.Height - iHeiht + 10;
                        }
                        popWin.Show();
                    }
                }
            }
            catch
            {
            }
            // Reached only on the non-returning path, after the delay.
            NavbarViewModel.Instance().bHistoryBtnHover = true;
        }

        private async void NavRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Clearing the flag only after 300 ms gives the pointer time to reach the popup;
                // it stays open if bHistoryWinHover is set by then.
                await Task.Delay(300);
                NavbarViewModel.Instance().bHistoryBtnHover = false;
                if (!NavbarViewModel.Instance().bHistoryBtnHover && !NavbarViewModel.Instance().bHistoryWinHover)
                {
                    popWin.Hide();
                }
            }
            catch
            {
            }
        }
    }
}
