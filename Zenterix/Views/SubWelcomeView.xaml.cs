/*
 * Backs the welcome subview with its own WelcomeModel. It asks the model for data with false each
 * time the control becomes visible and with true from the refresh button. A click on a
 * GameShowControl with a GameLiveInfo tag sends a PlayVideoMessage for that live.
 */
using GalaSoft.MvvmLight.Messaging;
using Zenterix.ViewModel;
using ZENTERIX;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenterix.Views
{
    /// <summary>
    /// SubWelcomeView.xaml 的交互逻辑
    /// 欢迎下面的界面
    /// </summary>
    public partial class SubWelcomeView : UserControl
    {
        WelcomeModel vm = new WelcomeModel();
        public SubWelcomeView()
        {
            InitializeComponent();
            this.DataContext = vm;
        }
        //当为可见的情况下更新
        private async void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The request runs on every change to visible, not only the first, unlike
            // ShowGameView, which gates it with a flag.
            if (bool.Parse(e.NewValue.ToString()))
            {
                await vm.reqData(false);
            }

        }
        //通知该跳转游戏直播页面
        private void LibGameAvatarCtrl_Click(object sender, RoutedEventArgs e)
        {

            // Only a GameShowControl sender is handled; any other control is ignored.
            var _sender = sender as MiriTix.GameShowControl;
            if (_sender == null) return;
            var tagData = (_sender.Tag as GameLiveInfo);
            if (tagData == null) return;

            // No flag is set before sending, since this view does no cleanup on unload; an empty
            // sGameName falls back to the short name.
            var msg = new PlayVideoMessage()
            {
                SubSid = tagData.lSubchannel,
                TopSid = tagData.lChannelId,
                Uid = tagData.lUid,
                Nick = tagData.sNick,
                GameId = tagData.iGameId,
                GameName = tagData.sGameName == "" ? tagData.sGameShortName : tagData.sGameName,
                lAttendeeCount = tagData.iAttendeeCount,
                sAvarUri = tagData.sAvatarUrl,
                sVideoUri = tagData.sVideoCaptureUrl,
                sLiveDesc = tagData.sLiveDesc
            };
            Messenger.Default.Send(msg);
        }

        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from the forced reload are caught and dropped so this async void handler
                // does not throw them.
                await vm.reqData(true);
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
