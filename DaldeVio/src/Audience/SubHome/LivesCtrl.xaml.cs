/*
 * Handles clicks in a home-page grid of live streams and game categories. A stream click opens its
 * play page. The game icon, game name and More button each navigate to GamePage, passing the
 * category from their Tag as an id#name string, and More also sends a click report. Any failure,
 * such as a missing Tag, is swallowed.
 */
using ZENTERIX;
using DaldeVio.Audience.SubGame;
using MiriTix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.Audience.SubHome
{
    /// <summary>
    /// LivesCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class LivesCtrl : Grid
    {
        public LivesCtrl()
        {
            InitializeComponent();
        }

        private void GameShowControl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked Control's Tag holds the GameLiveInfo to play.
                GameLiveInfo dat = (sender as Control).Tag as GameLiveInfo;
                CenterUtility.NavToPlay(dat);
            }
            catch
            { }
        }

        //游戏图标单击事件，跳转进游戏具体页面
        private void Game_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try {
                // A missing Tag leaves dat null, so the next line throws into the empty catch and
                // nothing navigates.
                MHotRecTheme dat = (sender as FrameworkElement)?.Tag as MHotRecTheme;
                //#之前为游戏id，#之后为游戏名，前面数据请求方式需要
                string di = dat.iId.ToString() + "#" + dat.sName;
                CenterUtility.NavToPage(typeof(GamePage), di);
            } catch
            {

            }
        }

        //更多按钮单击事件，跳转进游戏具体页面
        private void MoreIconButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MHotRecTheme dat = (sender as FrameworkElement)?.Tag as MHotRecTheme;
                //#之前为游戏id，#之后为游戏名，前面数据请求方式需要
                string di = dat.iId.ToString() + "#" + dat.sName;
                CenterUtility.NavToPage(typeof(GamePage), di);
                // The report is sent only if NavToPage returns without throwing.
                CenterUtility.Reporter.ClickReport("home page/Subcategory/more");
            }
            catch
            {
            }
        }

        //游戏标题单击事件，跳转进游戏具体页面
        private void NameTB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MHotRecTheme dat = (sender as FrameworkElement)?.Tag as MHotRecTheme;
                //#之前为游戏id，#之后为游戏名，前面数据请求方式需要
                string di = dat.iId.ToString() + "#" + dat.sName;
                CenterUtility.NavToPage(typeof(GamePage), di);
            }
            catch
            {
            }
        }
    }
}
