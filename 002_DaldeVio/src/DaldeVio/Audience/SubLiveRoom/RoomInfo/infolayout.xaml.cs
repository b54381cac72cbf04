/*
 * Binds the room info panel to a new InfoViewModel and handles the subscribe checkbox. The
 * checkbox handler confirms an unsubscribe, sends the action, adjusts the shown count locally by
 * one, and refreshes the subscription list. A viewer who is not logged in gets the login prompt
 * instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio.Audience.SubLiveRoom.RoomInfo
{
    /// <summary>
    /// InfoLayout.xaml 的交互逻辑
    /// </summary>
    public partial class InfoLayout : Grid
    {
        InfoViewModel vm = null;
        public InfoLayout()
        {
            InitializeComponent();

            vm = new InfoViewModel();
            this.DataContext = vm;
        }

        /// <summary>
        /// By the time Click fires, the CheckBox has already toggled IsChecked, so the value now
        /// read is the state the user asked for.
        /// </summary>
        private async void SubscribeCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    if (CenterUtility.LoginServer.bLoginSucceed)
                    {
                        // An unsubscribe is held back as checked while the confirm box is open.
                        // Declining keeps it checked and returns without any request; confirming
                        // unchecks it and goes on.
                        if (cb.IsChecked == false)
                        {
                            cb.IsChecked = true;
                            if (!ZalroVik.LibMessageBox.Show("取消订阅将收不到开播通知，是否取消？", true, "取消订阅", "否"))
                            {
                                cb.IsChecked = true;
                                return;
                            }
                            else
                                cb.IsChecked = false;
                        }
                        await vm.Subscribe(cb?.IsChecked == true);
                        // The count is adjusted locally rather than fetched again, for example
                        // "12" becomes 13 on subscribe. If the text is empty or not a number,
                        // Parse throws and the catch skips both the count update and the list
                        // refresh.
                        long lCount = long.Parse(vm.sSubscribeCount);
                        if (cb?.IsChecked == true)
                            lCount++;
                        else
                            lCount--;

                        vm.sSubscribeCount = lCount.ToString();

                        await DaldeVio.Audience.SubSubscribe.SubscribeViewModel.Instance().GetSubscribeList();   // 刷新订阅列表
                    }
                    else
                    {
                        // Without a login the box is reverted to unchecked and no request is made.
                        cb.IsChecked = false;
                        CenterUtility.LoginServer.ShowLogin(Window.GetWindow(this));
                    }
                }
            }
            catch
            { }
        }
    }
}
