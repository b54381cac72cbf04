/*
 * Code-behind for the room information panel. It binds a new InfoViewModel as its data context and
 * handles two clicks. The subscribe toggle needs a login, asks for confirmation before
 * unsubscribing, and calls the view model's handler. It then reloads the shared subscription list.
 * Clicking the game name navigates to GamePage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelriTia;
using GalaSoft.MvvmLight.Messaging;
using MiriTix;
using LogUtility = GarteNo.LogUtility;
using ZenterixModuleBase;
using DaldeVio.ViewModel;
using System.Timers;
using Timer = System.Timers.Timer;
using DaldeVio.Audience.SubSubscribe;
using ZalroVik;
using System.Windows.Input;
using DaldeVio.Audience.SubGame;

namespace DaldeVio.Audience.SubLiveRoom.RoomInfo
{
    /// <summary>
    /// InfoLayout.xaml 的交互逻辑
    /// </summary>
    public partial class InfoLayout : Grid
    {
        private InfoViewModel vm;
        public InfoLayout()
        {
            InitializeComponent();
            vm = new InfoViewModel();
            this.DataContext = vm;
        }

        #region SubScribe

        /// <summary>
        /// A user who is not logged in gets the login dialog instead. The click is reported and
        /// logged in both branches, except when the user declines the unsubscribe prompt, which
        /// returns early. Any exception is swallowed.
        /// </summary>
        private async void SubscribeCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CenterUtility.LoginServer.bLoginSucceed)
                {
                    if (vm.bSubscribe)
                    {
                        if (!LibMessageBox.Show("取消订阅将收不到开播通知，是否取消？", true, "取消订阅", "否"))
                            return;

                        await vm.UnSubscribeHandle();
                    }
                    else
                    {
                        await vm.SubscribeHandle();
                    }

                    // Reloaded after either change, so the shared subscription list matches the
                    // new state.
                    await SubscribeViewModel.Instance().GetSubscribeList();
                }
                else
                    CenterUtility.LoginServer.ShowLogin(Window.GetWindow(this));

                CenterUtility.Reporter.ClickReport("Live Room /Subscribe");
                LogUtility.MainLog.Info("Click Live Room Subscribe");
            }
            catch { }
        }

        #endregion

        #region GameName Click
        private void GameNameTB_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var txtblock = sender as TextBlock;
                if (txtblock != null)
                {
                    // The navigation parameter is the Tag and the visible text joined by '#'; for
                    // example, Tag 12 and text "Chess" give "12#Chess".
                    string sNavParam = txtblock?.Tag.ToString() + "#" + txtblock.Text;
                    CenterUtility.NavToPage(typeof(GamePage), sNavParam);
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
