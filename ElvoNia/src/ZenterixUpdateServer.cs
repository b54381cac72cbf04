/*
 * Checks for an application update through the UpdateViewModel singleton and opens the update
 * window when needed. The startup check runs in the background after a delay, unless the command
 * line contains "-noupdate", and shows the window only for certain update and tip types. The click
 * check queries at once and shows the window whenever any update info comes back. Both read
 * AudienceUpdateInfo, which ReqAudienceUpdateInfoAsync leaves on the view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GarteNo;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;

namespace ElvoNia
{
    public class ZenterixUpdateServer
    {
        #region 
        public static ZenterixUpdateServer Instance()
        {
            return _instance ?? (_instance = new ZenterixUpdateServer());
        }

        #endregion

        #region 
        private static ZenterixUpdateServer _instance;
        #endregion

        #region 引用
        /// <summary>
        /// Captured once in the constructor from UpdateViewModel.Instance().
        /// </summary>
        private UpdateViewModel Vm;

        /// <summary>Opens the update window over the main window, on the UI thread; replaced where no window can open (tests).</summary>
        public Action ShowUpdateWindow { get; set; } = () => DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            // Any exception raised while creating or showing the window is swallowed on the UI
            // thread.
            try
            {
                UpdateWindow Wnd = new UpdateWindow();
                Wnd.Owner = Application.Current.MainWindow;
                Wnd.ShowDialog();
            }
            catch (Exception)
            {
            }
        });
        #endregion

        #region 构造函数
        private ZenterixUpdateServer()
        {
            Vm = UpdateViewModel.Instance();
        }

        #endregion

        #region 方法

        /// <summary>
        /// Returns at once; the Task.Run work is not awaited, so callers cannot tell when the check
        /// finishes.
        /// </summary>
        public void CheckAudienceUpdateAsync()
        {
            // A plain substring test: any argument containing "-noupdate" disables the startup
            // check.
            if (Environment.CommandLine.Contains("-noupdate"))
                return;
            try
            {

                Task.Run(async () =>
                    {

                        if (Vm == null)
                        {
                            return;
                        }

                        // Waits 2000 ms before the request.
                        await Task.Delay(2000);

                        await Vm.ReqAudienceUpdateInfoAsync();

                        try
                        {
                            if (Vm.AudienceUpdateInfo == null || Vm.AudienceUpdateInfo.iIsUpdate != 1)
                            {
                                return;
                            }

                            // Equivalent to "type is 2 or tip type is not 2". For example, type 1
                            // with tip 2 shows nothing, while type 2 with tip 2 shows the window.
                            if (Vm.AudienceUpdateInfo.iIsUpdateType == 2 ||
                                (Vm.AudienceUpdateInfo.iIsUpdateType != 2 &&
                                 Vm.AudienceUpdateInfo.iTipType != 2))
                            {
                                ShowUpdateWindow();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the window for any non-null update info, even when iIsUpdate is not 1.
        /// </summary>
        public async Task CheckAudienceUpdateByClickAsync()
        {
            try
            {
                if (Vm == null)
                {
                    return;
                }

                await Vm.ReqAudienceUpdateInfoAsync();

                if (Vm.AudienceUpdateInfo != null)
                {
                    var UpdateLogMsg =
                        string.Format("ZenterixUpdate Req Success, isupdate={0} UpdateType={1} NewVersion ={2}",
                                      Vm.AudienceUpdateInfo.iIsUpdate, Vm.AudienceUpdateInfo.iIsUpdateType,
                                      Vm.AudienceUpdateInfo.sNewVersion);

                    LogUtility.MainLog.Info(UpdateLogMsg);

                    ShowUpdateWindow();
                }
                else
                {
                    LogUtility.MainLog.Info("ZenterixUpdate Failed");
                }
            }
            catch (Exception)
            {
                LogUtility.MainLog.Fatal("ZenterixUpdate Req Exception");
            }
        }

        #endregion
    }
}
