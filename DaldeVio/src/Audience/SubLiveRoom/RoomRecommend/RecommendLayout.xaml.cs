/*
 * Handles clicks in the live room's recommendation list. A video click plays the GameLiveInfo held
 * in the clicked control's Tag, and a text click goes to the home page with an empty parameter.
 * Both handlers swallow exceptions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENTERIX;
using DaldeVio.Audience.SubHome;
using DaldeVio.ViewModel;
using GalaSoft.MvvmLight;
using MiriTix;

namespace DaldeVio.Audience.SubLiveRoom.RoomRecommend
{
    /// <summary>
    ///     RecommendLayout.xaml 的交互逻辑
    /// </summary>
    public partial class RecommendLayout
    {
        public RecommendLayout()
        {
            InitializeComponent();
        }

        private void RecommendVideoCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A Tag of any other type passes null on to NavToPlay.
                var data = (sender as Control).Tag as GameLiveInfo;
                CenterUtility.NavToPlay(data);
            }
            catch { }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CenterUtility.NavToPage(typeof(HomePage), "");
            }
            catch { }
        }
    }
}
