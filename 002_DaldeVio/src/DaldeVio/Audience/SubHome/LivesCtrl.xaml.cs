/*
 * Navigation handlers for the home page's tiles: a live tile passes its Tag as a GameLiveInfo to
 * the player, and a theme tile opens the game page.
 */
using System.Windows;
using System.Windows.Controls;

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
                CenterUtility.NavToPlay((sender as Control).Tag as ZENTERIX.GameLiveInfo);
            }
            catch { }
        }
        private void Game_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var f = sender as FrameworkElement;
                if (f == null) return;
                var vm = f.Tag as ZENTERIX.MHotRecTheme;
                if (vm == null) return;
                // The page parameter joins id and name with "#", so id 5 and name "Chess" give
                // "5#Chess".
                string strGameTitle = vm.iId.ToString() + "#" + vm.sName;
                CenterUtility.NavToPage(typeof(DaldeVio.Audience.SubGame.GamePage), strGameTitle);
            }
            catch { }
        }
    }
}
