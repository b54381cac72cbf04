/*
 * Backs the update window, whose data context is the shared UpdateViewModel. On load it sets that
 * view model's curStep to NOUPDATE when the update info is missing, reports no update, or has an
 * empty or non-absolute app URL; otherwise it sets curStep to INIT. The update button starts
 * FentaTia.exe with the current version as its argument, then closes the window and shuts down the
 * application. The close button also shuts down the application, but only when the update type is
 * 2. All four handlers swallow any exception.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace ElvoNia
{
    /// <summary>

    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private UpdateViewModel UpdateVm;
        public UpdateWindow()
        {
            InitializeComponent();
            UpdateVm = UpdateViewModel.Instance();
            DataContext = UpdateVm;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    // DragMove throws if the left button is not held down, so the state check and
                    // the catch keep a click from escaping as an error.
                    this.DragMove();
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
                // The window closes in every case; only for update type 2 does the whole
                // application exit as well.
                if (null != UpdateVm && null != UpdateVm.AudienceUpdateInfo && UpdateVm.AudienceUpdateInfo.iIsUpdateType == 2)
                {
                    Application.Current.Shutdown();
                }

            }
            catch (System.Exception)
            {
            }
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (null == UpdateVm)
                {
                    return;
                }
                Process[] process = Process.GetProcessesByName("FentaTia");
                // The launcher is started only when no process named FentaTia is running;
                // otherwise the click does nothing and the window stays open.
                if (process.Length == 0)
                {
                    const string exeName = "FentaTia.exe";
                    string args = UpdateVm.CurrentVersion;
                    Process.Start(exeName, args);
                    this.Close();
                    Application.Current.Shutdown();//update need to close
                    return;
                }
            }
            catch (System.Exception)
            {
            }
        }

        //加载窗口的时候开始检查更新状态
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (null == UpdateVm || null == UpdateVm.AudienceUpdateInfo)
                {
                    UpdateViewModel.Instance().curStep = UpdateViewModel.UpdateStep.UPDATE_SETP_NOUPDATE;
                    return;
                }
                if (0 == UpdateVm.AudienceUpdateInfo.iIsUpdate)
                {
                    UpdateViewModel.Instance().curStep = UpdateViewModel.UpdateStep.UPDATE_SETP_NOUPDATE;
                    return;
                }
                // A null sAppUrl throws on Length, and the catch then leaves curStep unchanged.
                if (0 == UpdateVm.AudienceUpdateInfo.sAppUrl.Length || !Uri.IsWellFormedUriString(UpdateVm.AudienceUpdateInfo.sAppUrl, UriKind.Absolute))
                {
                    UpdateViewModel.Instance().curStep = UpdateViewModel.UpdateStep.UPDATE_SETP_NOUPDATE;
                    return;
                }

                UpdateViewModel.Instance().curStep = UpdateViewModel.UpdateStep.UPDATE_STEP_INIT;
            }
            catch (System.Exception)
            {
            }

        }

    }
}
