/*
 * Tracks six timed treasure-box tasks for the logged-in viewer through one shared instance that
 * the UI binds to. A box-info request rebuilds ItemsInfo from the server and starts a one-second
 * countdown on the first waiting task. When that task's time is used up, a finish notice is sent,
 * and ticks pause until the reply arrives or a five-second timeout fires. A finished box becomes
 * claimable, and reqAwardBoxPrizeDataAsync turns it into an awarded box with a prize image and
 * glow. Login, logout, live start, live end and a clean push reset or refetch this state through
 * _timeKeeping, _canDoTask and the two timers.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using WpfNetService;
using VelraNor;
using TreasureBoxItemInfo = IxvaNix.ViewModel.TreasureBoxItemInfo;
using System.Security.Cryptography;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Controls;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// Instance creates the view model on its first call. The private constructor subscribes to the
    /// service events there, so every later call returns that same subscribed object.
    /// </summary>
    class TreasureBoxViewModel : ViewModelBase
    {
        public static TreasureBoxViewModel Instance()
        {
            return _instance ?? (_instance = new TreasureBoxViewModel());
        }
        /// <summary>
        /// Passing false as the last argument of Set raises PropertyChanged without broadcasting a
        /// Messenger message. Every property below does the same.
        /// </summary>
        public ObservableCollection<TreasureBoxItemInfo> ItemsInfo
        {
            get { return _itemsInfo; }
            set
            {
                Set(() => ItemsInfo, ref _itemsInfo, value, false);
            }
        }
        /// <summary>
        /// True from a live-start event until live end or Cleanup. Login success and the clean push
        /// refetch box info only while it is true.
        /// </summary>
        public bool IsWatching
        {
            get { return _isWatching; }
            set
            {
                Set(() => IsWatching, ref _isWatching, value, false);
            }
        }
        /// <summary>
        /// Number of claimable boxes (finished, prize not taken). It is recounted after box info,
        /// after a finish reply with code 0 or 502, and after each award reply that names a known
        /// task.
        /// </summary>
        public uint CanAwardCount
        {
            get { return _canAwardCount; }
            set
            {
                Set(() => CanAwardCount, ref _canAwardCount, value, false);
            }
        }
        /// <summary>
        /// True when no box is outside the awarded state. It is set from box-info and award replies
        /// but not from finish replies, because those only move a waiting box to claimable.
        /// </summary>
        public bool IsAllAwarded
        {
            get { return _isAllAwarded; }
            set
            {
                Set(() => IsAllAwarded, ref _isAllAwarded, value, false);
            }
        }
        /// <summary>
        /// Mirrors whether _awardLeftTimer is running: each place that starts or stops that timer
        /// sets this flag next to it.
        /// </summary>
        public bool IsTimeKeeping
        {
            //为秒桩UI数据绑定生成IsTimeKpeeping构建逻辑
            get { return _isTimeKeeping; }
            set
            {
                Set(() => IsTimeKeeping, ref _isTimeKeeping, value, false);
            }
        }
        /// <summary>
        /// Milliseconds left on the current task. For example, after 60 ticks of task 1 it is
        /// 120000; it is zero when nothing is counting.
        /// </summary>
        public uint ShowTime
        {
            //为秒桩UI数据绑定生成ShowTime构建逻辑
            get { return _showTime; }
            set
            {
                Set(() => ShowTime, ref _showTime, value, false);
            }
        }
        public bool IsLogin
        {
            get { return _isLogin; }
            set
            {
                Set(() => IsLogin, ref _isLogin, value, false);
            }
        }
        #region vars
        /// <summary>
        /// Task lengths in milliseconds, compared with ticks times 1000. 180000 gives task 1 three
        /// minutes, and 600000 gives each of tasks 2 to 6 ten minutes.
        /// </summary>
        public const uint kFirstTimeStep = 180000;
        public const uint kOtherTimeStep = 600000;
        /// <summary>
        /// AwardType stored when an award reply carries code 502. getPropImagePath maps it to the
        /// badluck image, and getAnimationPath keeps it out of the prop gold-glow branch when it is
        /// passed as the award id.
        /// </summary>
        public const int kWaiGuaAwardType = -1;

        private const int kItemTypeSilverBean = 8;    //银豆的id是8
        private const int kItemTypeGoldBean = 9;      //金豆的id是9
        /// <summary>
        /// Seconds _reqTimer waits before ticks may resume after a finish notice.
        /// </summary>
        private const int kTimeOutStep = 5;        //超时5秒
        /// <summary>
        /// Both limits are inclusive. 500 beans or 66 of a prop get the gold glow; 499 beans or 65
        /// of a prop get the green one.
        /// </summary>
        private const uint kBeanCountLimit = 500;       //豆值金豆大于500
        private const uint kPropCountLimit = 66;        //道具价值大于66

        private static TreasureBoxViewModel _instance = null;

        /// <summary>
        /// False while a finish notice is in flight, which freezes the countdown until the server
        /// answers, the request timeout fires, or logout, live end or cleanup stops that timeout.
        /// </summary>
        private bool _canDoTask = true;        //可以做下一个任务
        /// <summary>
        /// Whole seconds counted on the current task. It is zeroed at expiry, on a finish reply
        /// with code 0 or 502, on logout, on live end while counting, on Cleanup, on the clean push
        /// and when a running countdown restarts.
        /// </summary>
        private uint _timeKeeping = 0;     //计时时间
        /// <summary>
        /// Its interval is set to one second in the constructor. DispatcherTimer raises Tick on the
        /// dispatcher of the thread that created this instance.
        /// </summary>
        private DispatcherTimer _awardLeftTimer = new DispatcherTimer();   //任务计时

        private bool _isWatching = false;
        private uint _canAwardCount = 0;
        private bool _isAllAwarded = false;
        /// <summary>
        /// Started after each finish notice returns. Its single tick sets _canDoTask back to true
        /// and stops the timer, so a lost reply blocks the countdown for five seconds.
        /// </summary>
        private DispatcherTimer _reqTimer = new DispatcherTimer();      //请求任务完成时的超时计时
        private bool _isTimeKeeping = false;
        private uint _showTime = 0;     //看看当前开启的任务的剩余时间
        private bool _isLogin = false;

        private ObservableCollection<TreasureBoxItemInfo> _itemsInfo = new ObservableCollection<TreasureBoxItemInfo>();
        #endregion
        #region functions
        /// <summary>
        /// Hooks the login, logout, live-start, live-end and clean events, then copies the current
        /// login state. It fills six placeholder waiting boxes so the view has items before any
        /// reply.
        /// </summary>
        private TreasureBoxViewModel()
        {
            PlayViewModel.Instance().EventLivingStart += TreasureBoxView_EventlivingStartingAsync;
            WebSocketService.Instance().EventLiveEnd += TreasureBoxView_EventlivingEnd;
            WebSocketService.Instance().EventTreasureClean += TreasureBoxView_EventCleanAsync;
            LoginServer.Server.EventLoginSuccess += PlayViewModel_EventLoginSuccess;
            LoginServer.Server.EventLoginOut += PlayViewModel_EventLoginOut;
            // One-second ticks match the multiplication by 1000 in AwardLeftTimer_Tick, which
            // turns _timeKeeping into milliseconds.
            _awardLeftTimer.Interval = TimeSpan.FromSeconds(1);
            _awardLeftTimer.Tick += AwardLeftTimer_Tick;
            _reqTimer.Interval = TimeSpan.FromSeconds(kTimeOutStep);
            _reqTimer.Tick += _reqTimer_Tick;
            IsLogin = PlayViewModel.Instance().IsLogin;
            ResetTaskItemInfo();
        }

        /// <summary>
        /// Refetches only while a live is being watched; otherwise the live-start handler fetches
        /// once IsLogin is true. The fetch is posted to the UI dispatcher because it replaces the
        /// contents of the bound ItemsInfo.
        /// </summary>
        private void PlayViewModel_EventLoginSuccess(object sender, object e)
        {
            try
            {
                IsLogin = true;
                if (IsWatching)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        try
                        {
                            await reqTreasureBoxInfoDataAsync();
                        }
                        catch (Exception) { }
                    });
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs the whole reset on the UI dispatcher. It drops the server state to six waiting
        /// placeholders and stops the countdown, so nothing counts until the next box-info fetch.
        /// </summary>
        private void PlayViewModel_EventLoginOut(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    IsLogin = false;
                    CanAwardCount = 0;
                    _timeKeeping = 0;
                    ShowTime = 0;
                    ResetTaskItemInfo();
                    if (_awardLeftTimer.IsEnabled)
                    {
                        _awardLeftTimer.Stop();
                        IsTimeKeeping = false;
                    }
                    if (_reqTimer.IsEnabled)
                    {
                        _reqTimer.Stop();
                        // _canDoTask is reopened only when the timeout is running. While a finish
                        // request is still awaiting, the flag stays false until that request
                        // returns or its timeout fires.
                        _canDoTask = true;
                    }
                    foreach (var s in ItemsInfo)
                    {
                        s.CountTime = 0;
                    }
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// IsWatching is set before the login check, so a login that arrives later during this live
        /// triggers the fetch from PlayViewModel_EventLoginSuccess.
        /// </summary>
        async void TreasureBoxView_EventlivingStartingAsync(object sender, object e)
        {
            IsWatching = true;
            try
            {
                if (IsLogin)
                {
                    await reqTreasureBoxInfoDataAsync();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Unlike logout, the boxes keep their states; only the countdown, its counters and each
        /// CountTime are cleared. The counters are zeroed only if the countdown was running.
        /// </summary>
        void TreasureBoxView_EventlivingEnd(object sender, object e)
        {
            IsWatching = false;
            if (_awardLeftTimer.IsEnabled)
            {
                CanAwardCount = 0;
                _timeKeeping = 0;
                ShowTime = 0;
                _awardLeftTimer.Stop();
                IsTimeKeeping = false;
            }
            if (_reqTimer.IsEnabled)
            {
                _reqTimer.Stop();
                _canDoTask = true;
            }
            foreach (var s in ItemsInfo)
            {
                s.CountTime = 0;
            }
        }

        /// <summary>
        /// Fetches the six task states for the current user and rebuilds ItemsInfo in task order 1
        /// to 6, then recounts and restarts the countdown. A null reply returns and leaves the
        /// existing items untouched.
        /// </summary>
        public async Task reqTreasureBoxInfoDataAsync()
        {
            ZENTERIX.GetUserBoxInfoReq req = new ZENTERIX.GetUserBoxInfoReq();
            req.tId = WebSocketService.Instance().UserId;
            ZENTERIX.GetUserBoxInfoRsp rsp = await WebSocketService.Instance().ReqData<ZENTERIX.GetUserBoxInfoReq, ZENTERIX.GetUserBoxInfoRsp>(req, "getUserBoxInfo", 1006, true, "huyauserui");
            if (rsp == null)
            {
                return;
            }
            // UserId is read again after the await, so a reply whose uid differs from the user at
            // that moment is dropped before ItemsInfo changes.
            if (rsp.lUid != WebSocketService.Instance().UserId.lUid)
            {
                return;     //身份不一致，抛弃数据
            }

            ItemsInfo.Clear();
            ItemsInfo.Add(createTreasureBoxItemInfo(1, rsp.tTask1));
            ItemsInfo.Add(createTreasureBoxItemInfo(2, rsp.tTask2));
            ItemsInfo.Add(createTreasureBoxItemInfo(3, rsp.tTask3));
            ItemsInfo.Add(createTreasureBoxItemInfo(4, rsp.tTask4));
            ItemsInfo.Add(createTreasureBoxItemInfo(5, rsp.tTask5));
            ItemsInfo.Add(createTreasureBoxItemInfo(6, rsp.tTask6));
            // Both counts run after all six boxes exist, because both helpers scan the whole
            // collection.
            CanAwardCount = getTreasureBoxCanAwardCount();
            IsAllAwarded = isAllTaskAwarded();

            startTreasureBoxTask();           //设置活动和启动计时器
        }

        /// <summary>
        /// Leaves the timer alone when no box is waiting. Otherwise a running countdown is stopped
        /// and zeroed first, so the first waiting task of the rebuilt list counts from its full
        /// AwardTime.
        /// </summary>
        private void startTreasureBoxTask()
        {
            if (!hasUncompleteTask())
            {
                return;
            }
            if (_awardLeftTimer.IsEnabled)
            {
                ShowTime = 0;
                _timeKeeping = 0;
                _awardLeftTimer.Stop();
                IsTimeKeeping = false;
            }
            _awardLeftTimer.Start();
            IsTimeKeeping = true;
        }

        private bool hasUncompleteTask()
        {
            if (getCurrentTaskId() != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the id of the first waiting box in collection order. Because boxes are added as
        /// ids 1 to 6, that is the lowest waiting id. 0 means none, since no box uses that id.
        /// </summary>
        private UInt32 getCurrentTaskId()
        {
            foreach (TreasureBoxItemInfo info in ItemsInfo)
            {
                if (info.TaskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT)
                {
                    return info.TaskId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps server iStat to a state: 1 is claimable, 2 is awarded with the server's item type
        /// and count, and any other value is waiting. For example, task 3 with iStat 2, type 9 and
        /// count 520 becomes awarded with the goldpea image and the gold_light glow.
        /// </summary>
        private TreasureBoxItemInfo createTreasureBoxItemInfo(UInt32 taskId, ZENTERIX.BoxTaskInfo taskInfo)
        {
            TreasureBoxItemInfo itemInfo = new TreasureBoxItemInfo();
            // Only task 1 gets the three-minute step; ids 2 to 6 get ten minutes.
            if (taskId == 1)   //第一个任务
            {
                itemInfo.AwardTime = kFirstTimeStep;
            }
            else
            {
                itemInfo.AwardTime = kOtherTimeStep;
            }
            if (taskInfo.iStat == 1)      //已经完成，未领取
            {
                itemInfo.TaskId = taskId;
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD;
                itemInfo.AwardType = 0;
                itemInfo.AwardCount = 0;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, 0);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, 0, 0);
            }
            else if (taskInfo.iStat == 2)  //已经完成，已领取
            {
                itemInfo.TaskId = taskId;
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                itemInfo.AwardType = taskInfo.iItemType;
                itemInfo.AwardCount = taskInfo.iItemCount;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, taskInfo.iItemType);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, taskInfo.iItemType, taskInfo.iItemCount);
            }
            else                         //未完成
            {
                itemInfo.TaskId = taskId;
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT;
                itemInfo.AwardType = 0;
                itemInfo.AwardCount = 0;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, 0);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, 0, 0);
            }
            return itemInfo;
        }

        /// <summary>
        /// The state decides first: claimable and waiting boxes show the open and closed images
        /// whatever awardId is. Only awarded boxes look at the award id, with 8, 9 and -1 mapped to
        /// fixed images.
        /// </summary>
        private String getPropImagePath(TreasureBoxItemInfo.TreasureTaskState taskState, int awardId = 0)
        {
            String iamgePath = "";
            if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD)
            {
                iamgePath = "pack://application:,,,/../images/treasurebox/open.png";
            }
            else if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT)
            {
                iamgePath = "pack://application:,,,/../images/treasurebox/notopen.png";
            }
            else if (awardId == kItemTypeSilverBean)
            {
                iamgePath = "pack://application:,,,/../images/treasurebox/silverpea.png";
            }
            else if (awardId == kItemTypeGoldBean)
            {
                iamgePath = "pack://application:,,,/../images/treasurebox/goldpea.png";
            }
            else if (awardId == kWaiGuaAwardType)
            {
                iamgePath = "pack://application:,,,/../images/treasurebox/badluck.png";
            }
            else
            {
                // Any other id, including the default 0, asks PropDataViewModel for that prop's
                // image URI.
                iamgePath = PropDataViewModel.Instance().GetPropImageUri(awardId);
            }
            return iamgePath;
        }

        /// <summary>
        /// Waiting boxes get an empty path. Awarded beans compare their count with 500, and other
        /// awards compare with 66 unless the id is kWaiGuaAwardType. For example, 66 of any other
        /// prop gives gold_light, and 499 silver beans give green_light.
        /// </summary>
        private String getAnimationPath(TreasureBoxItemInfo.TreasureTaskState taskState, int awardId = 0, int awardCount = 0)
        {
            String animPath = "";
            if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD)
            {
                animPath = "pack://application:,,,/../images/treasurebox/openBoxAnim.gif";
            }
            else if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED)
            {
                if (awardId == kItemTypeSilverBean || awardId == kItemTypeGoldBean)
                {
                    // awardCount is an int compared with a uint constant, so both widen to long,
                    // and a negative count takes the green branch.
                    if (awardCount >= kBeanCountLimit)
                    {
                        animPath = "pack://application:,,,/../images/treasurebox/gold_light.gif";
                    }
                    else
                    {
                        animPath = "pack://application:,,,/../images/treasurebox/green_light.gif";
                    }
                }
                else if (awardId != kWaiGuaAwardType && awardCount >= kPropCountLimit)
                {
                    animPath = "pack://application:,,,/../images/treasurebox/gold_light.gif";
                }
                else
                {
                    animPath = "pack://application:,,,/../images/treasurebox/green_light.gif";
                }
            }
            return animPath;
        }

        /// <summary>
        /// Each tick adds one second to the first waiting task. While _canDoTask is false the tick
        /// returns before counting, so time spent awaiting a finish reply is not counted.
        /// </summary>
        async void AwardLeftTimer_Tick(object sender, EventArgs e)
        {
            if (!_canDoTask)
            {
                return;
            }

            _timeKeeping++;
            UInt32 taskId = getCurrentTaskId();
            TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(taskId);
            // No waiting box (id 0 matches no item), so the countdown stops itself. This is how it
            // ends after the last task finishes.
            if (itemInfo == null)
            {
                ShowTime = 0;
                _timeKeeping = 0;
                _awardLeftTimer.Stop();
                IsTimeKeeping = false;
                return;
            }
            // Example for task 1: after 60 ticks, usedTime is 60000 and ShowTime is 120000. On the
            // 180th tick, 180000 reaches AwardTime and the finish notice is sent.
            UInt32 usedTime = _timeKeeping * 1000;
            if (usedTime >= itemInfo.AwardTime)
            {
                _timeKeeping = 0;
                ShowTime = 0;
                itemInfo.CountTime = 0;

                // Cleared before the await so that ticks during the request do nothing. If the
                // reply is null, the flag stays false until _reqTimer fires. Since _timeKeeping is
                // already 0, the same task then counts its whole time again.
                _canDoTask = false;
                try
                {
                    await reqFinishBoxTaskDataAsync(itemInfo.TaskId);
                }
                catch (Exception) { }
                // Starts after the request returns or throws, not when it is sent. After a normal
                // reply, it sets the flag true again five seconds later.
                _reqTimer.Start();        //启动超时
            }
            else
            {
                ShowTime = itemInfo.AwardTime - usedTime;
                itemInfo.CountTime = ShowTime;
            }
        }

        /// <summary>
        /// Linear search by TaskId. It returns null for unknown ids, including 0.
        /// </summary>
        private TreasureBoxItemInfo getTreasureBoxItemInfoById(UInt32 id)
        {
            foreach (var item in ItemsInfo)
            {
                if (item.TaskId == id)
                {
                    return item;
                }
            }
            return null;
        }

        private void _reqTimer_Tick(object sender, EventArgs e)
        {
            _canDoTask = true;
            _reqTimer.Stop();
        }

        /// <summary>
        /// Claims the prize of a finished box. The request is signed like the finish notice: eight
        /// fields are joined without separators, hashed with MD5 over UTF-8 and sent as 32
        /// lowercase hex digits.
        /// </summary>
        public async Task reqAwardBoxPrizeDataAsync(UInt32 taskId)
        {
            ZENTERIX.AwardBoxPrizeReq req = new ZENTERIX.AwardBoxPrizeReq();
            req.tId = WebSocketService.Instance().UserId;
            req.lSid = PlayViewModel.Instance().lTopSid;
            req.lSubSid = PlayViewModel.Instance().lSubSid;
            req.iTaskId = Convert.ToInt32(taskId);
            req.sPassport = LoginServer.Server.sPassPort;
            req.iFromType = 10;
            req.fVersion = 1.0F;
            // sTime uses the current culture's default format. The same string goes into both the
            // hash and the request, so they agree.
            req.sTime = DateTime.Now.ToString();

            String s = String.Format("{0}{1}{2}{3}{4}{5}{6}{7}", req.tId.lUid, req.lSid, req.lSubSid, req.iTaskId,
                req.sPassport, req.iFromType, req.fVersion, req.sTime);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits; for example, 10 becomes 0a.
                builder.Append(hash[i].ToString("x2"));
            }
            req.sMd5 = builder.ToString();

            ZENTERIX.AwardBoxPrizeRsp rsp = await WebSocketService.Instance().ReqData<ZENTERIX.AwardBoxPrizeReq, ZENTERIX.AwardBoxPrizeRsp>(req, "awardBoxPrize", 1007, true, "huyauserui");
            if (rsp == null)
            {
                return;
            }
            // The box is found by the reply's task id, not by the argument. Code 0 stores the
            // server's prize, and code 502 marks the box awarded with kWaiGuaAwardType and count
            // 0. Any other code changes no box but still recounts below.
            if (rsp.iRspCode == 0)
            {
                UInt32 taskIdRsp = Convert.ToUInt32(rsp.iTaskId);
                TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(taskIdRsp);
                if (itemInfo == null)
                {
                    return;
                }
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                itemInfo.AwardType = rsp.iItemType;
                itemInfo.AwardCount = rsp.iCount;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, rsp.iItemType);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, rsp.iItemType, rsp.iCount);
            }
            else if (rsp.iRspCode == 502)  //歪瓜
            {
                UInt32 taskIdRsp = Convert.ToUInt32(rsp.iTaskId);
                TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(taskIdRsp);
                if (itemInfo == null)
                {
                    return;
                }
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                itemInfo.AwardType = kWaiGuaAwardType;
                itemInfo.AwardCount = 0;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, kWaiGuaAwardType);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, rsp.iItemType, 0);
            }

            // Reached for every non-null reply except one whose task id matches no box.
            CanAwardCount = getTreasureBoxCanAwardCount();
            IsAllAwarded = isAllTaskAwarded();
        }

        /// <summary>
        /// Tells the server that the current task's time is used up. A null reply returns before
        /// _canDoTask is reopened, which leaves the block to _reqTimer; any other reply reopens it.
        /// </summary>
        private async Task reqFinishBoxTaskDataAsync(UInt32 taskId)
        {
            ZENTERIX.FinishTaskNoticeReq req = new ZENTERIX.FinishTaskNoticeReq();
            req.tId = WebSocketService.Instance().UserId;
            req.lSid = PlayViewModel.Instance().lTopSid;
            req.lSubSid = PlayViewModel.Instance().lSubSid;
            req.iTaskId = Convert.ToInt32(taskId);
            req.sPassport = LoginServer.Server.sPassPort;
            req.iFromType = 10;
            req.fVersion = 1.0F;
            req.sTime = DateTime.Now.ToString();

            String s = String.Format("{0}{1}{2}{3}{4}{5}{6}{7}", req.tId.lUid, req.lSid, req.lSubSid, req.iTaskId,
                req.sPassport, req.iFromType, req.fVersion, req.sTime);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("x2"));
            }
            req.sMd5 = builder.ToString();

            ZENTERIX.FinishTaskNoticeRsp rsp = await WebSocketService.Instance().ReqData<ZENTERIX.FinishTaskNoticeReq, ZENTERIX.FinishTaskNoticeRsp>(req, "finishTaskNotice", 1008, true, "huyauserui");

            if (rsp == null)
            {
                return;
            }
            _canDoTask = true;

            // Codes 0 and 502 make the box claimable and zero _timeKeeping. IsAllAwarded needs no
            // recount, because a waiting box has only become another non-awarded box. Other codes
            // leave the box waiting, so the next ticks count it again from zero.
            if (rsp.iRspCode == 0 || rsp.iRspCode == 502)
            {
                UInt32 taskIdRsp = Convert.ToUInt32(rsp.iTaskId);
                TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(taskIdRsp);
                if (itemInfo == null)
                {
                    return;
                }
                itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD;
                itemInfo.AwardType = 0;
                itemInfo.AwardCount = 0;
                itemInfo.CountTime = 0;
                itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, 0);
                itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, 0, 0);
                _timeKeeping = 0;
                CanAwardCount = getTreasureBoxCanAwardCount();
            }
        }

        /// <summary>
        /// Counts claimable boxes. For example, the states claimable, claimable, awarded, waiting,
        /// waiting, waiting give 2.
        /// </summary>
        private UInt32 getTreasureBoxCanAwardCount()
        {
            UInt32 count = 0;
            foreach (var item in ItemsInfo)
            {
                if (item.TaskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns false at the first box that is not awarded; an empty collection gives true.
        /// </summary>
        private bool isAllTaskAwarded()
        {
            foreach (var item in ItemsInfo)
            {
                if (item.TaskState != TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets to six waiting placeholders and refetches only when both watching and logged in.
        /// The timers are left running, and a non-null refetch restarts the countdown through
        /// startTreasureBoxTask.
        /// </summary>
        async void TreasureBoxView_EventCleanAsync(object sender, object e)
        {
            // The push arrives on the socket's thread; the boxes are bound, so the reset runs on
            // the UI thread.
            if (!DispatcherHelper.UIDispatcher.CheckAccess())
            {
                // Posts the same call to the UI dispatcher and returns. The posted call passes
                // CheckAccess and runs the body.
                DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() => TreasureBoxView_EventCleanAsync(sender, e)));
                return;
            }
            try
            {
                CanAwardCount = 0;
                _timeKeeping = 0;
                ShowTime = 0;
                ResetTaskItemInfo();
                if (IsWatching && IsLogin)
                {
                    await reqTreasureBoxInfoDataAsync();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stops the countdown and the timeout and clears the counters and each CountTime. It keeps
        /// the box states, IsLogin and the event subscriptions.
        /// </summary>
        override public void Cleanup()
        {
            IsWatching = false;
            CanAwardCount = 0;
            _timeKeeping = 0;
            ShowTime = 0;
            if (_awardLeftTimer.IsEnabled)
            {
                _awardLeftTimer.Stop();
                IsTimeKeeping = false;
            }
            if (_reqTimer.IsEnabled)
            {
                _reqTimer.Stop();
                _canDoTask = true;
            }
            foreach (var item in ItemsInfo)
            {
                item.CountTime = 0;
            }
        }

        /// <summary>
        /// iStat 0 falls into the waiting branch of createTreasureBoxItemInfo, so all six boxes
        /// show the closed image with no award until real data arrives.
        /// </summary>
        void ResetTaskItemInfo()
        {
            ItemsInfo.Clear();
            ZENTERIX.BoxTaskInfo invalidTaskInfo = new ZENTERIX.BoxTaskInfo();
            invalidTaskInfo.iStat = 0;    //invalid
            invalidTaskInfo.iItemType = 0;
            invalidTaskInfo.iItemCount = 0;
            for (UInt32 taskId = 1; taskId <= 6; taskId++)
            {
                ItemsInfo.Add(createTreasureBoxItemInfo(taskId, invalidTaskInfo));
            }
        }
        #endregion
    }
}
