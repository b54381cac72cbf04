/*
 * Code-behind for the live room's navigation bar. The back button and the home label both leave
 * the live room by clearing the live-room flag on the shared view model, then reporting the click
 * and logging. A game label opens the game page. On load, the first-level text block is bound to
 * the same shared view model. Each event handler swallows its exceptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldeVio.Audience.SubGame;
using DaldeVio.Audience.SubHome;
using DaldeVio.ViewModel;
using GarteNo; using MiriTix;

namespace DaldeVio.Audience.SubLiveRoom.RoomNavigate
{
    /// <summary>
    ///     NavigateLayout.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateLayout
    {
        public NavigateLayout()
        {
            InitializeComponent();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is cleared before the report and log calls, so if either of them
                // throws, the room has already been left.
                MainViewModel.Instance().bLiveRoom = false;

                //埋点
                CenterUtility.Reporter.ClickReport("Live Room /Return");

                LogUtility.MainLog.Info("Back From Live Room...");
            }
            catch { }
        }

        private void HomeText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // This works like the back button, except that it reports a different click label.
                MainViewModel.Instance().bLiveRoom = false;

                //埋点
                CenterUtility.Reporter.ClickReport("Live Room /Label");
                LogUtility.MainLog.Info("Click Live Room Route Path");
            }
            catch
            {
            }
        }

        private void GameText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var textBlock = sender as TextBlock;
                if (textBlock != null)
                {
                    // For example, a Tag of 12 and a Text of "Chess" give "12#Chess". A null Tag
                    // throws here, and the empty catch drops the click.
                    var param = textBlock?.Tag.ToString() + "#" + textBlock.Text;
                    CenterUtility.NavToPage(typeof(GamePage),param);
                }
            }
            catch { }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FirstLevelTextBlock.DataContext = MainViewModel.Instance();
            }
            catch (Exception)
            {
            }
        }
    }
}
