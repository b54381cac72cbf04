/*
 * Holds the app's update-check state as one shared instance: the running version, an update step
 * and the last update-info reply. ReqAudienceUpdateInfoAsync builds a request stamped with
 * CurrentVersion, sends it to the mobileui servant, and stores a non-null reply in
 * AudienceUpdateInfo. CheckUpdateAsync only hands off to ZenterixUpdateServer. CurrentVersion and
 * curStep raise PropertyChanged so bindings can follow them.
 */
namespace ElvoNia
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System;
    using System.Reflection;
    using ZENTERIX;
    using System.ComponentModel;

    public class UpdateViewModel : INotifyPropertyChanged
    {
        private static UpdateViewModel _instance = null;
        public static UpdateViewModel Instance()
        {
            // Creates the object on the first call and returns that same object on every later
            // call.
            return _instance ?? (_instance = new UpdateViewModel());
        }

        private readonly string servantName = "mobileui";//要访问的servant
        private readonly string getUpdateInfoFuncName = "getMobileUpdateInfo";//要调用的函数名

        private UpdateViewModel()
        {
            CurrentVersion = Assembly.GetEntryAssembly()?.GetName().Version.ToString() ?? CurrentVersion;
        }

        /// <summary>
        /// curStep starts as UPDATE_STEP_INIT, because that is the first member and so the enum's
        /// default value.
        /// </summary>
        public enum UpdateStep
        {
            UPDATE_STEP_INIT,
            UPDATE_SETP_NOUPDATE
        }
        private ZENTERIX.GetMobileUpdateInfoRsp _audienceUpdateInfo= null;
        public ZENTERIX.GetMobileUpdateInfoRsp AudienceUpdateInfo
        {
            get { return _audienceUpdateInfo; }
            set
            {
                _audienceUpdateInfo = value;
            }
        }
        private string _currentVersion = "1.0.0.0";
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set {
                _currentVersion = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentVersion"));
            }
        }

        private UpdateStep _curStep;
        public UpdateStep curStep
        {
            get { return _curStep; }
            set
            {
                _curStep = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("curStep"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The older clients' name for the start-up check (ZenterixUpdateServer.CheckAudienceUpdateAsync).</summary>
        public System.Threading.Tasks.Task CheckUpdateAsync()
        {
            // The call is not awaited, so a completed task is returned as soon as the call
            // returns.
            ZenterixUpdateServer.Instance().CheckAudienceUpdateAsync();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public async System.Threading.Tasks.Task ReqAudienceUpdateInfoAsync()
        {
            // Any exception from building or sending is swallowed by the empty catch, so callers
            // never see a failure.
            try
            {
                ZENTERIX.GetMobileUpdateInfoReq tReq = new ZENTERIX.GetMobileUpdateInfoReq();
                tReq.tId = new ZENTERIX.UserId();
                tReq.tId.sZenteRixUA = String.Format("pc_exe&{0}&huyapc", CurrentVersion);
                tReq.sSystemMobileInfo = "";
                tReq.sMd5 = "";
                // The retry below differs from this call only in passing false as the fourth
                // argument.
                ZENTERIX.GetMobileUpdateInfoRsp tRsp = await Wup.WupHelper.GetAsync<ZENTERIX.GetMobileUpdateInfoReq, ZENTERIX.GetMobileUpdateInfoRsp>(tReq, servantName, getUpdateInfoFuncName, true, 3000, false);
                if (tRsp == null)
                {
                    //compatible tars
                    tRsp = await Wup.WupHelper.GetAsync<ZENTERIX.GetMobileUpdateInfoReq, ZENTERIX.GetMobileUpdateInfoRsp>(tReq, servantName, getUpdateInfoFuncName, false, 3000, false);
                }
                // If both attempts return null, the earlier AudienceUpdateInfo is left unchanged.
                if (tRsp != null)
                {
                    AudienceUpdateInfo = tRsp;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
