/*
 * Code-behind for one box cell; its claim button asks the shared view model to open the box whose
 * task id is held in Tag.
 */
using IxvaNix.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using static VelraNor.LoginServer;
using System.Security.Cryptography;
using ZenterixModuleBase;
using MiriTix;

namespace IxvaNix.Views
{
    /// <summary>
    /// TreasureItemCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TreasureItemCtrl : Grid
    {
        public TreasureItemCtrl()
        {
            InitializeComponent();
        }

        #region 领取事件
        private async void AwardBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A non-numeric Tag makes this throw, and the catch drops the click without
                // sending a request.
                UInt32 taskId = System.Convert.ToUInt32(this.Tag);
                await TreasureBoxViewModel.Instance().ReqAwardBoxPrizeDataAsync(taskId);
            }
            catch (Exception)
            {

            }
        }
        #endregion

    }
}
