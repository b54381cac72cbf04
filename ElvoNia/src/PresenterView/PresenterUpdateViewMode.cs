/*
 * Holds the state of an update progress display in one shared instance: a tip text, a progress
 * value from 0 to 100, and a downloaded-size text, each raising change notifications through Set.
 * The Setting methods move the progress through 10, 15, 20, 20 to 80 while downloading, 90 and
 * 100. Each one posts its changes through DispatcherHelper.CheckBeginInvokeOnUI, so they can be
 * called from worker threads, provided DispatcherHelper was initialized on the UI thread first.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;

namespace ElvoNia.PresenterView
{
    public class PresenterUpdateViewMode : ViewModelBase
    {
        private static PresenterUpdateViewMode _instance = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static PresenterUpdateViewMode Instance()
        {
            if (_instance == null)
            {
                _instance = new PresenterUpdateViewMode();
            }
            return _instance;
        }

        private string _mainTipStr = "正在检查开播组件";
        public string MainTipStr
        {
            get { return _mainTipStr; }
            set
            {
                Set("MainTipStr", ref _mainTipStr, value);
            }
        }

        //进度条
        private double _processValue = 0;
        public double ProcessValue
        {
            get { return _processValue; }
            set
            {
                Set("ProcessValue", ref _processValue, value);
            }
        }

        private string _downLoadBytes = "";
        public string DownLoadBytes
        {
            get { return _downLoadBytes; }
            set
            {
                Set("DownLoadBytes", ref _downLoadBytes, value);
            }
        }
        public void SettingReadConfigState()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "正在读取配置文件";
                ProcessValue = 10;
                // Clears any size text left over from an earlier download.
                DownLoadBytes = "";
            });
        }

        public void SettingGetUpdateInfoState()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "正在获取更新信息";
                ProcessValue = 15;
            });
        }

        public void SettingStartDownloadState()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "开始下载开播组件";
                ProcessValue = 20;
            });

        }

        public void SettingDownloadPercentState(long TotalBytes, long CurBytes)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "正在下载开播组件";
                // Multiplying by 1.0 forces floating-point division, so the percentage is not
                // truncated. The download fills the 20 to 80 band: with TotalBytes 200 and
                // CurBytes 50 the percent is 25, and ProcessValue is 20 + 25 × 0.6 = 35.
                double percent = ((CurBytes) / (TotalBytes * 1.0)) * 100 * 1.0;
                ProcessValue = 20 + percent * 0.6;
                string totalM = BytesToMBytes(TotalBytes);
                string curM = BytesToMBytes(CurBytes);
                // If either count is zero or negative, BytesToMBytes returns an empty string and
                // the size text is cleared instead of showing a partial pair.
                if (0 == totalM.Length || 0 == curM.Length)
                {
                    DownLoadBytes = "";
                    return;
                }
                DownLoadBytes = String.Format("{0}/{1}", curM, totalM);
            });
        }
        public void SettingUnCompressState()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "开始解压开播组件";
                ProcessValue = 90;
            });
        }

        /// <summary>
        /// Divides by 1024 × 1024 and formats to one decimal, so 1572864 bytes gives "1.5MB"; the N
        /// format also adds the current culture's group separators. Zero or negative input returns
        /// an empty string.
        /// </summary>
        private String BytesToMBytes(long bytes)
        {
            try
            {
                if (0 >=bytes)
                {
                    return "";
                }
                double mbytes = (bytes * 1.0) / (1024 * 1024 * 1.0);
                String mB = String.Format("{0:N1}MB", mbytes);
                return mB;
            }
            catch (System.Exception)
            {
            }
            return "";
        }

        public void SettingFinishedState()
        {
            // Only the tip and progress change here, so the last size text stays on screen.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                MainTipStr = "开播组件检测完毕";
                ProcessValue = 100;
            });
        }
    }
}
