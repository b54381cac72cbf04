/*
 * Shows the outcome of the latest quiz settlement from the shared GambleViewModel's
 * SettleInfoList. NewSettleInfoCome looks at the last list entry and picks between two panels.
 * When no winner is named, it also fills in a start time and a count of bad bets before showing
 * the window. Unloading the window empties the shared list.
 */
using TorroRex.Model;
using TorroRex.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorroRex.Views
{
    /// <summary>
    /// GambleResultWnd.xaml 的交互逻辑
    /// </summary>
    public partial class GambleResultWnd : Window
    {
        public GambleResultWnd()
        {
            InitializeComponent();

            DataContext = GambleViewModel.Instance();
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // DragMove throws unless the left button is down, hence the check.
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        public void NewSettleInfoCome()
        {
            try
            {
                var listSettleInfo = GambleViewModel.Instance().SettleInfoList;
                if (listSettleInfo == null || listSettleInfo.Count == 0)
                {
                    return;
                }

                // Only the last entry decides which panel is shown.
                LocalSettleInfo item = listSettleInfo[listSettleInfo.Count-1];

                if (item == null)
                {
                    return;
                }

                // An empty nick selects the miss panel, and a null nick throws and is caught.
                if (item.WinnerNick.Length == 0)
                {
                    MissStack.Visibility = System.Windows.Visibility.Visible;
                    NormalStack.Visibility = System.Windows.Visibility.Hidden;
                    int cnt = 0;
                    // GambleTime is read as seconds since the Unix epoch, taken from the first
                    // entry. For example, 86400 becomes 1970-01-02 00:00:00 UTC, shown in local
                    // time.
                    DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1).AddSeconds(listSettleInfo[0].GambleTime));
                    string startTimeStr = startTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // The count covers every entry in the list, not just the last one.
                    foreach (var curInfo in listSettleInfo)
                    {
                        if ((ZENTERIX.EBetType)curInfo.BetType == ZENTERIX.EBetType.EBetType_Bad)
                        {
                            cnt++;
                        }
                    }
                    TimeLabel.Content = startTimeStr;
                    CountLabel.Content = cnt.ToString();
                }
                else
                {
                    MissStack.Visibility = System.Windows.Visibility.Hidden;
                    NormalStack.Visibility = System.Windows.Visibility.Visible;
                }
                this.Show();
            }
            catch (System.Exception ex)
            {
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
            }
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing here means the next settlement's time and count start from an empty
                // list.
                GambleViewModel.Instance().CleanSettleInfoList();
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
