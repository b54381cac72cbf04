/*
 * Nav-bar subscription button that shows a SubscribePopup on hover, in the same way as the history
 * button but with an 800 ms wait. The popup is created and hidden when the grid loads. Nothing
 * happens when SubscribeVM.iCount is zero or less. The shared bSubscribeBtnHover flag lets the
 * popup skip hiding while the button still reports the pointer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.NavigationBar
{
    /// <summary>
    /// SubSubscribeLayout.xaml 的交互逻辑
    /// </summary>
    public partial class SubSubscribeLayout
    {
        private SubscribePopup popWin;

        public SubSubscribeLayout()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popWin = new SubscribePopup();
                popWin.Owner = Window.GetWindow(this);
                popWin.Hide();
            }
            catch { }
        }

        private async void NavRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (NavbarViewModel.Instance().SubscribeVM.iCount <= 0)
                {
                    return;
                }

                //等800ms之后看鼠标是不是还在控件上
                await Task.Delay(800);
                var s = sender as Control;
                var p = Mouse.GetPosition(s);
                // Strict bounds check: the pointer must still be inside the button after the wait,
                // and a popup that is already visible is not repositioned.
                if (p.X > 0 && p.Y > 0 && (p.X < s.ActualWidth && p.Y < s.ActualHeight) && !popWin.IsVisible)
                {
                    var screenp = s.PointToScreen(new Point(0, 0));
                    popWin.Left = screenp.X / CenterUtility.dDpiScale + s.ActualWidth - 5;
                    popWin.UpdateLayout();
                    // 60 per subscription plus 103, capped at 395: 3 subscriptions give 283, 5
                    // would give 403 and are capped; the popup bottom then lines up with the
                    // button bottom.
                    int iRealHeight = Math.Min(NavbarViewModel.Instance().SubscribeVM.iCount * 60 + 103, 395);
                    popWin.Top = screenp.Y / CenterUtility.dDpiScale + s.Height - iRealHeight;

                    popWin.Show();
                }
            }
            catch { }
            NavbarViewModel.Instance().bSubscribeBtnHover = true;
        }

        private async void NavRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            await Task.Delay(300);

            NavbarViewModel.Instance().bSubscribeBtnHover = false;
            if (NavbarViewModel.Instance().bSubscribeBtnHover == false && NavbarViewModel.Instance().bSubscribeWinHover == false)
            {
                popWin.Hide();
            }
        }
    }
}
