/*
 * Code-behind for the live room tool bar. Once loaded, it hands its login check to five child
 * controls through their IsFuncLogin property. ToolViewModel only exposes the shared
 * LiveRoomViewModel and MainViewModel instances for binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;

namespace DaldeVio.Audience.SubLiveRoom.RoomTool
{
    /// <summary>
    /// ToolLayout.xaml 的交互逻辑
    /// </summary>
    public partial class ToolLayout : UserControl
    {
        ToolViewModel vm { get; set; }

        public ToolLayout()
        {
            InitializeComponent();
            vm = new ToolViewModel();
            this.DataContext = vm;
        }

        /// <summary>
        /// Returns true when logged in. Otherwise it shows the login dialog over this control's
        /// window and returns false, and it also returns false if that step throws.
        /// </summary>
        private bool IsLogin()
        {
            try
            {
                if (CenterUtility.LoginServer.bLoginSucceed)
                    return true;
                CenterUtility.LoginServer.ShowLogin(Window.GetWindow(this));
            }
            catch { }
            return false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.PropCtrl.IsFuncLogin = IsLogin;
                this.TreaBoxCtrl.IsFuncLogin = IsLogin;
                this.PackageCtrl.IsFuncLogin = IsLogin;
                this.GambCtrl.IsFuncLogin = IsLogin;
                this.RecCtrl.IsFuncLogin = IsLogin;
            }
            catch (Exception) { }
        }
    }

    class ToolViewModel : ViewModelBase
    {
        public ToolViewModel()
        {
           
        }
        /// <summary>
        /// Properties return the singleton on each read, so bindings see the shared instance.
        /// </summary>
        public LiveRoomViewModel LiveRoomVM { get { return LiveRoomViewModel.Instance(); } }
        public ViewModel.MainViewModel MainVM { get { return ViewModel.MainViewModel.Instance(); } }
    }
}
