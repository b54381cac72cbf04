/*
 * Shows a subscription popup next to the navigation button after the pointer stays over it for 800
 * ms, and hides it 300 ms after the pointer leaves. The Loaded handler creates one popup that both
 * mouse handlers reuse. Whether to hide depends on two hover flags kept on the NavbarViewModel
 * singleton, one for the button and one for the popup window. Exceptions anywhere are caught and
 * ignored.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// Interaction logic for SubSubscribeLayout.xaml
    /// </summary>
    public partial class SubSubscribeLayout : Grid
    {
        SubscribePopup popWin;
        public SubSubscribeLayout()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Built once the grid is loaded so its owner window can be found; it is hidden
                // straight away so it starts closed.
                popWin = new SubscribePopup();
                popWin.Owner = Window.GetWindow(this);
                popWin.Hide();
            }
            catch
            {
            }
        }

        private async void NavRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // With no subscriptions nothing opens, and the early return also leaves
                // bSubscribeBtnHover unchanged.
                if (NavbarViewModel.Instance().SubscribeVM.iCount <= 0)
                {
                    return;
                }

                await Task.Delay(800);

                Control ctl = sender as Control;
                Point pos = Mouse.GetPosition(ctl);
                // Opens only if the pointer is still strictly inside the button's bounds after the
                // wait.
                if (pos.X > 0 && pos.Y > 0 && pos.X < ctl.ActualWidth && pos.Y < ctl.ActualHeight)
                {
                    if (!popWin.IsVisible)
                    {
                        Point screenPos = ctl.PointToScreen(new Point(0, 0));
                        popWin.Left = (screenPos.X / CenterUtility.dDpiScale) + ctl.ActualWidth - 5;

                        // Height is 70 per subscription plus 109, capped at 395: 2 give 249, 5
                        // would give 459 and are capped to 395.
                        int iHeiht = Math.Min(NavbarViewModel.Instance().SubscribeVM.iCount * 70 + 109, 395);
                        popWin.Top = (screenPos.Y / CenterUtility.dDpiScale) + 3 * ctl.Height - iHeiht + 7;
                        popWin.Show();
                    }
                }
            }
            catch
            {
            }
            NavbarViewModel.Instance().bSubscribeBtnHover = true;
        }

        private async void NavRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The popup is hidden only if neither the button nor bSubscribeWinHover reports
                // hover once the 300 ms pass.
                await Task.Delay(300);
                NavbarViewModel.Instance().bSubscribeBtnHover = false;
                if (!NavbarViewModel.Instance().bSubscribeBtnHover && !NavbarViewModel.Instance().bSubscribeWinHover)
                {
                    popWin.Hide();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
