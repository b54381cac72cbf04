/*
 * Nav-bar history button that opens a HistoryPopup after a hover. The popup is created once when
 * the grid loads and owned by the containing window. On enter, the handler returns early when
 * there is no history, waits 600 ms, and shows the popup beside the button only if the pointer is
 * still inside it; on leave it waits 300 ms and hides the popup unless the popup itself reports
 * the pointer. The shared bHistoryBtnHover flag on NavbarViewModel is what the popup checks before
 * hiding itself.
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
    /// SubHistoryLayout.xaml 的交互逻辑
    /// </summary>
    public partial class SubHistoryLayout
    {
        private HistoryPopup popWin;

        public SubHistoryLayout()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                popWin = new HistoryPopup();
                popWin.Owner = Window.GetWindow(this);
            }
            catch { }
        }

        private async void NavRadio_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (NavbarViewModel.Instance().HistoryVM.vHistoryRecord == null || NavbarViewModel.Instance().HistoryVM.vHistoryRecord.vRecords == null)
                {
                    return;
                }
                if (NavbarViewModel.Instance().HistoryVM.vHistoryRecord.vRecords.Count <= 0)
                {
                    return;
                }

                //等600ms之后看鼠标是不是还在控件上
                await Task.Delay(600);
                var s = sender as Control;
                var p = Mouse.GetPosition(s);
                if (p.X > 0 && p.Y > 0 && (p.X < s.ActualWidth && p.Y < s.ActualHeight) && !popWin.IsVisible)
                {
                    var screenp = s.PointToScreen(new Point(0, 0));
                    // The screen position from PointToScreen is divided by CenterUtility.dDpiScale
                    // to get window units; the popup starts 5 units left of the button's right
                    // edge, so the two overlap.
                    popWin.Left = screenp.X / CenterUtility.dDpiScale + s.ActualWidth - 5;
                    // Height estimate: 30 per hover item plus 117, capped at 395; 5 items give
                    // 267, 10 items would give 417 and are capped. Top then puts the bottom of a
                    // popup that tall 6 units below the button's bottom.
                    int iRealHeight = Math.Min(NavbarViewModel.Instance().HistoryVM.vHoverList.Count * 30 + 117, 395);
                    popWin.Top = screenp.Y / CenterUtility.dDpiScale + s.Height - iRealHeight + 6;

                    popWin.Show();
                }
            }
            catch { }
            // Reached after the delay whether or not the popup opened, but not on the early
            // returns for empty history.
            NavbarViewModel.Instance().bHistoryBtnHover = true;
        }

        private async void NavRadio_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                await Task.Delay(300);
                NavbarViewModel.Instance().bHistoryBtnHover = false;
                if (NavbarViewModel.Instance().bHistoryBtnHover == false && NavbarViewModel.Instance().bHistoryWinHover == false)
                {
                    popWin.Hide();
                }
            }
            catch { }
        }

    }
}
