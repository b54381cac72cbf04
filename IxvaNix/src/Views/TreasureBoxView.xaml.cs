/*
 * Code-behind for the box panel. It binds to the shared view model, opens the popup only when the
 * host's login check passes, closes it from the close button, and stops the view model's timers
 * and countdown when the control unloads.
 */
using IxvaNix.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using static VelraNor.LoginServer;
using MiriTix;
using ZenterixModuleBase;

namespace IxvaNix.Views
{
    /// <summary>
    /// TreasureBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class TreasureBoxView : UserControl
    {
        /// <summary>
        /// Set by the host. When it is null or returns false, clicking the box button does nothing.
        /// </summary>
        public Func<bool> IsFuncLogin { get; set; } 

        public TreasureBoxView()
        {
            InitializeComponent();
            this.DataContext = TreasureBoxViewModel.Instance();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops both timers while keeping box states, so reloading the view does not
                // resume a stale countdown.
                TreasureBoxViewModel.Instance().Cleanup();
            }
            catch (Exception)
            {

            }
        }

        #region 开宝箱事件
        private void TreasureboxButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsFuncLogin != null && IsFuncLogin())
                {
                    treasurePopup.IsOpen = true;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 道具栏关闭事件
        private void LibImageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                treasurePopup.IsOpen = false;
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
