/*
 * Drives six countdown boxes for a viewer. A singleton holds an observable list of six items,
 * refilled from getUserBoxInfo while the user is both watching and logged in. A one-second timer
 * counts down the first waiting box; when that box's time is used up, a signed finishTaskNotice is
 * sent, a success marks the box ready to open, and the next waiting box starts counting. The claim
 * button sends a signed awardBoxPrize and stores the prize to show. Login, logout, live start and
 * end, cleanup and a server push reset or refetch this state; _canDoTask pauses counting while a
 * finish request is pending, with a five-second timer as fallback.
 */
using ZenterixModuleBase;
using AlbeRen;
using RenriTro.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using static VelraNor.LoginServer;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Windows;

namespace IxvaNix.ViewModel
{
    internal class TreasureBoxViewModel : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// First box wait in milliseconds: 1000*60*3 = 180000. The tick compares ticks*1000 with
        /// this, so box 1 finishes on the 180th tick.
        /// </summary>
        public const UInt32 kFirstTimeStep = 1000 * 60 * 3;  //首包时间3min
        /// <summary>
        /// Boxes 2 to 6 each wait 1000*60*10 = 600000 ms, which is 600 one-second ticks.
        /// </summary>
        private const UInt32 kOtherTimeStep = 1000 * 60 * 10;  //非首包时间10min
        /// <summary>
        /// Stored as AwardType when awardBoxPrize answers 502. getPropImagePath maps it to
        /// badluck.png, and getAnimationPath never gives it the gold animation.
        /// </summary>
        private const Int32 kWaiGuaAwardType = -1;  //歪瓜表示无效奖励类型，则显示阴影歪瓜
        private const Int32 kItemTypeSilverBean = 8;  //银豆的itemId为8，前端仅客户端证书需要处理此id，不出现其余地方
        private const Int32 kItemTypeGoldBean = 9;  //金豆的itemId为9，前端仅客户端证书需要处理此id，不出现其余地方
        /// <summary>
        /// Seconds before _reqTimer releases _canDoTask; the constructor multiplies this by 1000 to
        /// get the interval.
        /// </summary>
        private const Int32 kTimeOutStep = 5;  //任务超时5s重请求
        /// <summary>
        /// Bean prizes (type 8 or 9) of at least 500 get gold_light.gif, and smaller ones get
        /// green_light.gif.
        /// </summary>
        private const UInt32 kBeanCountLimit = 500;  //豆子动画展示阈值
        /// <summary>
        /// Any other prize of at least 66 gets gold_light.gif.
        /// </summary>
        private const UInt32 kPropCountLimit = 66;  //66的道具展示动画
        /// <summary>
        /// Ticks counted for the current box. It is set back to 0 when a box finishes, when the
        /// countdown restarts and when state is cleared.
        /// </summary>
        private UInt32 _timeKeeping = 0;  //现在已经过了的秒数
        private Boolean _isWatching = false;  //宝箱任务是否计时
        private UInt32 _canAwardCount = 0;  //宝箱可领奖数量
        private Boolean _isAllAwarded = false;  //宝箱是否全部领取

        /// <summary>
        /// Mirrors whether _awardLeftTimer runs; it is set next to each Start and Stop.
        /// </summary>
        private Boolean _isTimeKeeping = false;

        /// <summary>
        /// Milliseconds left on the current box, copied into that item's CountTime; 0 when nothing
        /// is counting.
        /// </summary>
        private UInt32 _showTime = 0;

        private static TreasureBoxViewModel _instance;

        private Boolean _isLogin = false;

        /// <summary>
        /// False while a finish request is in flight. A non-null response sets it back, or
        /// _reqTimer does after 5 s, or stopping _reqTimer (logout, end of play, cleanup) does.
        /// </summary>
        private Boolean _canDoTask = true;

        #endregion

        #region 私用函数
        /// <summary>
        /// 连接交互服务器
        /// </summary>
        private NetService ClientNet { get; set; }
        #endregion

        #region 构造
        /// <summary>
        /// Shared by the module server, both views and every item control, so they all read and
        /// change one set of boxes.
        /// </summary>
        public static TreasureBoxViewModel Instance()
        {
            return _instance ?? (_instance = new TreasureBoxViewModel());
        }

        /// <summary>
        /// Field initializers have already built both timers when this body runs, so their
        /// intervals and handlers can be set here. IsLogin is read from the login server at once
        /// rather than waiting for an event. Six waiting placeholders give the view items before
        /// any fetch.
        /// </summary>
        private TreasureBoxViewModel()
        {
            VelraNor.LoginServer.Server.EventLoginSuccess += PlayViewModel_EventLoginSuccess;
            // Logout resets the bound ItemsInfo: on the UI thread.
            VelraNor.LoginServer.Server.EventLoginOut += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(() => PlayViewModel_EventLoginOut(s, e));
            _awardLeftTimer.Interval = 1000;  //一秒一跳
            _awardLeftTimer.Elapsed += AwardLeftTimer_Tick;
            _reqTimer.Interval = (double)kTimeOutStep * 1000;
            _reqTimer.Elapsed += _reqTimer_Tick;
            IsLogin = VelraNor.LoginServer.Server.bLoginSucceed;

            ResetTaskItemInfo();
        }

        /// <summary>
        /// Keeps the service used by every request and subscribes to its pushes. A null service
        /// leaves the previous one in place, and each non-null call adds one more push handler.
        /// </summary>
        public void Init(NetService  net)
        {
            if (net != null)
            {
                ClientNet = net;
                ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;  //注册宝箱清除事件
            }
        }

        /// <summary>
        /// Maps the host's live events onto cleanup, start and end; other event types are ignored.
        /// Because the method is async void, the catch also keeps a failed fetch from escaping.
        /// </summary>
        public async void OnLiveEvent(ZenterixLiveEventType EventType)
        {
            try
            {
                if (EventType == ZenterixLiveEventType.EventClear)
                {
                    Cleanup();
                }
                else if(EventType == ZenterixLiveEventType.EventLivingStarting)
                {
                    await TreasureBoxView_EventlivingStartingAsync();
                }
                else if (EventType == ZenterixLiveEventType.EventLivingEnd)
                {
                    TreasureBoxView_EventlivingEnd();
                }
                
            }
            catch
            {

            }
        }

        /// <summary>
        /// 主动清除宝箱重请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ClientNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            if (null == e)
            {
                return;
            }

            // Only pushes with this uri reset and refetch the boxes; pushes with any other uri are
            // ignored.
            if (e.iUri == 1020200)
            {
                // Pushes arrive on the socket's thread; the reset and refetch change the bound ItemsInfo.
                DispatcherHelper.CheckBeginInvokeOnUI(async () => await TreasureBoxView_EventCleanAsync());
            }
        }

        /// <summary>
        /// Fetches only when playback is already running. A start event that came while IsLogin was
        /// false skipped its fetch, and this makes up for it.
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
                        await ReqTreasureBoxInfoDataAsync();
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns to the logged-out state: six fresh waiting items, no countdown and no pending
        /// finish request. Stopping _reqTimer must also set _canDoTask back, because its Tick will
        /// no longer do so.
        /// </summary>
        private void PlayViewModel_EventLoginOut(object sender, object e)
        {
            try
            {
                IsLogin = false;
                CanAwardCount = 0;
                _timeKeeping = 0;
                ShowTime = 0;
                ResetTaskItemInfo();

                if (_awardLeftTimer.Enabled)
                {
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                }

                if (_reqTimer.Enabled)
                {
                    _reqTimer.Stop();
                    _canDoTask = true;
                }

                foreach (var itemInfo in ItemsInfo)
                {
                    itemInfo.CountTime = 0;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 进入播放时更新数据
        /// <summary>
        /// IsWatching is set before the login check, so a login that arrives later still triggers
        /// the fetch from the login handler.
        /// </summary>
        private async Task TreasureBoxView_EventlivingStartingAsync()
        {
           IsWatching = true;
            try
           {
               if (IsLogin)
               {
                   await ReqTreasureBoxInfoDataAsync();
               }
             }
           catch (Exception)
           {
               
           }
        }
        #endregion

        #region 离开播放关闭计时器
        /// <summary>
        /// Stops counting but keeps the items and their states; the next start refetches them
        /// rather than resuming. _timeKeeping and ShowTime are cleared only when the countdown
        /// timer was running.
        /// </summary>
        private void TreasureBoxView_EventlivingEnd()
        {
            try
            {
                IsWatching = false;
                if (_awardLeftTimer.Enabled)
                {
                    _timeKeeping = 0;
                    ShowTime = 0;
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                }

                if (_reqTimer.Enabled)
                {
                    _reqTimer.Stop();
                    _canDoTask = true;
                }

                foreach (var itemInfo in ItemsInfo)
                {
                    itemInfo.CountTime = 0;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 获取宝箱数据
        /// <summary>
        /// Replaces all six items with the server's state and restarts the countdown. A null
        /// response, or one for a uid other than the current user's, leaves the items as they are.
        /// </summary>
        public async Task ReqTreasureBoxInfoDataAsync()
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }
                ZENTERIX.GetUserBoxInfoReq req = new ZENTERIX.GetUserBoxInfoReq();
                req.tId = 	ClientNet.UserId;
                ZENTERIX.GetUserBoxInfoRsp rsp = await ClientNet.ReqDataAsync<ZENTERIX.GetUserBoxInfoReq, ZENTERIX.GetUserBoxInfoRsp>(req, "getUserBoxInfo", false, "huyauserui");
                if (rsp == null)
                {
                    return;
                }
                if (rsp.lUid != ClientNet.UserId.lUid)
                {
                    return;
                }
                // Items are rebuilt in id order 1 to 6; GetCurrentTaskId walks this order, so the
                // lowest waiting id counts first.
                ItemsInfo.Clear();
                ItemsInfo.Add(CreateTreasureBoxItemInfo(1, rsp.tTask1));  //第一个
                ItemsInfo.Add(CreateTreasureBoxItemInfo(2, rsp.tTask2));  //第二个
                ItemsInfo.Add(CreateTreasureBoxItemInfo(3, rsp.tTask3));  //第三个
                ItemsInfo.Add(CreateTreasureBoxItemInfo(4, rsp.tTask4));  //第四个
                ItemsInfo.Add(CreateTreasureBoxItemInfo(5, rsp.tTask5));  //第五个
                ItemsInfo.Add(CreateTreasureBoxItemInfo(6, rsp.tTask6));  //第六个

                CanAwardCount = GetTreasureBoxCanAwardCount();
                IsAllAwarded = IsAllTaskAwarded();
                StartTreasureBoxTask();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Does nothing when no box is waiting, leaving a running timer as it is. Otherwise a
        /// running countdown is zeroed and restarted, so the new first waiting box counts from its
        /// full time. When the timer was stopped, _timeKeeping keeps whatever value the caller
        /// left.
        /// </summary>
        private void StartTreasureBoxTask()
        {
            try
            {
                if (!HasUncompleteTask())
                {
                    return;
                }
                if (_awardLeftTimer.Enabled)
                {
                    ShowTime = 0;
                    _timeKeeping = 0;
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                }
                _awardLeftTimer.Start();
                IsTimeKeeping = true;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// GetCurrentTaskId uses 0 for "none", so a waiting item whose TaskId is 0 counts as none
        /// here.
        /// </summary>
        private Boolean HasUncompleteTask()
        {
            try
            {
                return GetCurrentTaskId() != 0;
            }
            catch (Exception)
            {
                
            }
            return false;
        }

        /// <summary>
        /// Returns the TaskId of the first waiting item in collection order, or 0 when no item is
        /// waiting.
        /// </summary>
        private UInt32 GetCurrentTaskId()
        {
            try
            {
                foreach (var item in ItemsInfo)
                {
                    if (item.TaskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT)
                    {
                        return item.TaskId;
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return 0;
        }

        /// <summary>
        /// Builds one item from a server task. AwardTime is set before the null check, so a null
        /// taskInfo yields an item with TaskId 0, the default waiting state and empty paths. iStat
        /// 1 means finished but unopened, 2 means opened with its prize, and any other value is
        /// treated as waiting.
        /// </summary>
        private TreasureBoxItemInfo CreateTreasureBoxItemInfo(UInt32 taskId, ZENTERIX.BoxTaskInfo taskInfo)
        {
            TreasureBoxItemInfo itemInfo = new TreasureBoxItemInfo();
            try
            {
                if (taskId == 1)
                {
                    itemInfo.AwardTime = kFirstTimeStep;
                }
                else
                {
                    itemInfo.AwardTime = kOtherTimeStep;
                }

                if (null == taskInfo)
                {
                    return itemInfo;
                }
                if (taskInfo.iStat == 1)
                {
                    itemInfo.TaskId = taskId;
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD;
                    itemInfo.AwardType = 0;
                    itemInfo.AwardCount = 0;
                    itemInfo.CountTime = 0;
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState);
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState);
                }
                else if (taskInfo.iStat == 2)
                {
                    itemInfo.TaskId = taskId;
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                    itemInfo.AwardType = taskInfo.iItemType;
                    itemInfo.AwardCount = taskInfo.iItemCount;
                    itemInfo.CountTime = 0;
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, taskInfo.iItemType);
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, taskInfo.iItemType, taskInfo.iItemCount);
                }
                else  //0
                {
                    itemInfo.TaskId = taskId;
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT;
                    itemInfo.AwardType = 0;
                    itemInfo.AwardCount = 0;
                    itemInfo.CountTime = 0;
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState);
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState);
                }
            }
            catch (Exception)
            {

            }
            return itemInfo;
        }

        /// <summary>
        /// Picks the icon. For unopened and waiting boxes the state decides alone; for opened boxes
        /// the prize type picks silver, gold or bad luck, and any other type asks the prop server.
        /// An exception yields "".
        /// </summary>
        private String getPropImagePath(TreasureBoxItemInfo.TreasureTaskState taskState, Int32 awardId=0)
        {
            try
            {
                String path = "";
                if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD)
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/open.png";
                }
                else if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_UNCOMPLETE_WAIT)  //未完成
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/notopen.png";
                }
                else if (awardId == kItemTypeSilverBean)  //银豆
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/silverpea.png";
                }
                else if (awardId == kItemTypeGoldBean)  //金豆
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/goldpea.png";
                }
                else if (awardId == kWaiGuaAwardType)
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/badluck.png";
                }
                else
                {
                    path = RenriTro.ViewModel.PropSeverViewModel.Instance().GetPropImageUri(awardId);
                }
                return path;
            }
            catch (Exception)
            {

            }
            return "";
        }

        /// <summary>
        /// Picks the animation: openBoxAnim.gif for a box ready to open, gold_light or green_light
        /// for an opened box, and "" for a waiting box. For example, type 8 with 500 gives
        /// gold_light, type 8 with 499 gives green_light, a prop with 66 gives gold_light, and -1
        /// gives green_light.
        /// </summary>
        private String getAnimationPath(TreasureBoxItemInfo.TreasureTaskState taskState, Int32 awardId=0, Int32 awardCount=0)
        {
            try
            {
                String path = "";
                if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD)
                {
                    path = "pack://application:,,,/IxvaNix;Component/Image/openBoxAnim.gif";
                }
                else if (taskState == TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED)
                {
                    if (awardId == kItemTypeSilverBean || awardId == kItemTypeGoldBean)  //银豆
                    {
                        if (awardCount >= kBeanCountLimit)
                        {
                            path = "pack://application:,,,/IxvaNix;Component/Image/gold_light.gif";
                        }
                        else
                        {
                            path = "pack://application:,,,/IxvaNix;Component/Image/green_light.gif";
                        }
                    }
                    else if (awardId != kWaiGuaAwardType && awardCount >= kPropCountLimit)  //大于阈值的道具
                    {
                        path = "pack://application:,,,/IxvaNix;Component/Image/gold_light.gif";
                    }
                    else
                    {
                        path = "pack://application:,,,/IxvaNix;Component/Image/green_light.gif";
                    }
                }
                return path;
            }
            catch (Exception)
            {

            }
            return "";
        }

        /// <summary>
        /// Runs every second on a timer thread and adds one second to the current box. For example,
        /// box 1 shows 180000 - 1000 = 179000 ms after the first tick, and on tick 180 usedTime
        /// reaches 180000 and the finish request goes out.
        /// </summary>
        private async void AwardLeftTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Ticks that arrive while a finish request is pending do not advance the count.
                if (!_canDoTask)  //如果当前有请求，则直接返回
                {
                    return;
                }
                _timeKeeping++;
                UInt32 currentTaskId = GetCurrentTaskId();
                TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(currentTaskId);
                // No waiting box is left (the id was 0 and no item matched), so the countdown
                // stops.
                if (itemInfo == null)
                {
                    ShowTime = 0;
                    _timeKeeping = 0;
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                    return;
                }
                UInt32 usedTime = _timeKeeping * 1000;
                if (usedTime >= itemInfo.AwardTime)
                {
                    // _timeKeeping is cleared before the request. If the server does not mark the
                    // box finished, the same box counts again from its full time once _canDoTask
                    // is released.
                    _timeKeeping = 0;
                    ShowTime = 0;
                    itemInfo.CountTime = 0;
                    // Blocks counting until a non-null response arrives or _reqTimer fires 5 s
                    // later.
                    _canDoTask = false;
                    _reqTimer.Start();
                    await ReqFinishBoxTaskDataAsync(itemInfo.TaskId);
                }
                else
                {
                    ShowTime = itemInfo.AwardTime - usedTime;
                    itemInfo.CountTime = ShowTime;
                }
            }
            catch (Exception)
            {
                
            }
        }

        private TreasureBoxItemInfo getTreasureBoxItemInfoById(UInt32 id)
        {
            try
            {
                foreach (var item in ItemsInfo)
                {
                    if (item.TaskId == id)
                    {
                        return item;
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return null;
        }
        #endregion

        #region 处理超时定期器
        /// <summary>
        /// Releases _canDoTask when no finish response has come back within kTimeOutStep seconds;
        /// stopping the timer makes it fire once per request.
        /// </summary>
        private void _reqTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                _canDoTask = true;
                _reqTimer.Stop();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 领取宝箱
        /// <summary>
        /// Opens a ready box; the item control calls this with the id from its Tag. The request
        /// carries an MD5 signature over its fields. The result is applied to the item named by
        /// rsp.iTaskId, not to the taskId argument.
        /// </summary>
        public async Task ReqAwardBoxPrizeDataAsync(UInt32 taskId)
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }
                ZENTERIX.AwardBoxPrizeReq req = new ZENTERIX.AwardBoxPrizeReq();
                req.tId = ClientNet.UserId;
                req.lSid = ClientNet.lTid;
                req.lSubSid = ClientNet.lSid;
                req.iTaskId = System.Convert.ToInt32(taskId);
                req.sPassport = VelraNor.LoginServer.Server.sPassPort;
                req.iFromType = 10;
                req.fVersion = 1.0f;
                req.sTime = DateTime.Now.ToString();
                // The signature input is the eight fields joined in this order with no separators.
                // The same sTime string is both sent and signed, and fVersion 1.0f formats as "1".
                String signKey = String.Format("{0}{1}{2}{3}{4}{5}{6}{7}", req.tId.lUid, req.lSid, req.lSubSid, req.iTaskId, req.sPassport, req.iFromType, req.fVersion, req.sTime);

                MD5 md5Hash = new MD5CryptoServiceProvider();
                // Convert the input string to a byte array and compute the hash.
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(signKey));

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                StringBuilder sBuilder = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                for (int i = 0; i < data.Length; i++)
                {
                    // Each of the 16 hash bytes becomes two lowercase hex digits, so sMd5 is 32
                    // characters long.
                    sBuilder.Append(data[i].ToString("x2"));
                }

                req.sMd5 = sBuilder.ToString();
                ZENTERIX.AwardBoxPrizeRsp rsp = await ClientNet.ReqDataAsync<ZENTERIX.AwardBoxPrizeReq, ZENTERIX.AwardBoxPrizeRsp>(req, "awardBoxPrize", false, "huyauserui");
                if (rsp == null)
                {
                    return;
                }
                // Code 0 stores the prize to show, and 502 marks the box opened with
                // kWaiGuaAwardType and no count. Any other non-null code leaves the item
                // unchanged, but the counters below are still recomputed.
                if (rsp.iRspCode == 0)
                {
                    UInt32 awardTaskId = System.Convert.ToUInt32(rsp.iTaskId);
                    TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(awardTaskId);
                    if (null == itemInfo)
                    {
                        return;
                    }
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                    itemInfo.AwardType = rsp.iItemType;
                    itemInfo.AwardCount = rsp.iCount;
                    itemInfo.CountTime = 0;
                    //考虑道具/豆子
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, rsp.iItemType);
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, rsp.iItemType, rsp.iCount);
                }
                else if (rsp.iRspCode == 502)  //歪瓜
                {
                    UInt32 awardTaskId = System.Convert.ToUInt32(rsp.iTaskId);
                    TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(awardTaskId);
                    if (null == itemInfo)
                    {
                        return;
                    }
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_AWARDED;
                    itemInfo.AwardType = kWaiGuaAwardType;
                    itemInfo.AwardCount = 0;
                    itemInfo.CountTime = 0;
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState, kWaiGuaAwardType);
                    // With a count of 0 this returns green_light.gif whatever iItemType is.
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState, rsp.iItemType, 0);
                }
                CanAwardCount = GetTreasureBoxCanAwardCount();
                IsAllAwarded = IsAllTaskAwarded();
            }
            catch (Exception)
            {
                
            }
        }
        #endregion

        #region 完成宝箱任务
        /// <summary>
        /// Tells the server the current box's time has run out, using the same request fields and
        /// signing as awardBoxPrize. A non-null response releases _canDoTask here; after a null
        /// one, only _reqTimer releases it.
        /// </summary>
        private async Task ReqFinishBoxTaskDataAsync(UInt32 taskId)
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }
                ZENTERIX.FinishTaskNoticeReq req = new ZENTERIX.FinishTaskNoticeReq();
                req.tId = ClientNet.UserId;
                req.lSid = ClientNet.lTid;
                req.lSubSid = ClientNet.lSid;
                req.iTaskId = System.Convert.ToInt32(taskId);
                req.sPassport = VelraNor.LoginServer.Server.sPassPort;
                req.iFromType = 10;
                req.fVersion = 1.0f;
                req.sTime = DateTime.Now.ToString();
                String signKey = String.Format("{0}{1}{2}{3}{4}{5}{6}{7}", req.tId.lUid, req.lSid, req.lSubSid, req.iTaskId, req.sPassport, req.iFromType, req.fVersion, req.sTime);

                MD5 md5Hash = new MD5CryptoServiceProvider();
                // Convert the input string to a byte array and compute the hash.
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(signKey));

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                StringBuilder sBuilder = new StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("x2"));
                }

                req.sMd5 = sBuilder.ToString();
                ZENTERIX.FinishTaskNoticeRsp rsp = await ClientNet.ReqDataAsync<ZENTERIX.FinishTaskNoticeReq, ZENTERIX.FinishTaskNoticeRsp>(req, "finishTaskNotice", false, "huyauserui");
                if (rsp == null)
                {
                    return;
                }

                _canDoTask = true;
                // Codes 0 and 502 both mark the box ready to open. Because _timeKeeping is reset,
                // the next tick counts the next waiting box from zero; other codes leave the box
                // waiting.
                if (rsp.iRspCode == 0 || rsp.iRspCode == 502)
                {
                    UInt32 awardTaskId = System.Convert.ToUInt32(rsp.iTaskId);
                    TreasureBoxItemInfo itemInfo = getTreasureBoxItemInfoById(awardTaskId);
                    if (null == itemInfo)
                    {
                        return;
                    }
                    itemInfo.TaskState = TreasureBoxItemInfo.TreasureTaskState.TASK_STATE_COMPLETE_UNAWARD;
                    itemInfo.AwardType = 0;
                    itemInfo.AwardCount = 0;
                    itemInfo.CountTime = 0;
                    itemInfo.ImagePath = getPropImagePath(itemInfo.TaskState);
                    itemInfo.AnimPath = getAnimationPath(itemInfo.TaskState);
                    _timeKeeping = 0;
                    CanAwardCount = GetTreasureBoxCanAwardCount();
                }
            }
            catch (Exception)
            {
                
            }

        }
        #endregion

        #region 界面数据
        /// <summary>
        /// Counts the boxes finished but not yet opened.
        /// </summary>
        private UInt32 GetTreasureBoxCanAwardCount()
        {
            try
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
            catch (Exception)
            {
                
            }
            return 0;
        }

        /// <summary>
        /// Returns true only when every item is opened; an empty collection also gives true.
        /// </summary>
        private Boolean IsAllTaskAwarded()
        {
            try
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
            catch (Exception)
            {
                
            }
            return false;
        }

        /// <summary>
        /// The view binds to this. The code here clears and refills this same collection and never
        /// assigns a new one.
        /// </summary>
        private ObservableCollection<TreasureBoxItemInfo> _itemsInfo = new ObservableCollection<TreasureBoxItemInfo>();
        public ObservableCollection<TreasureBoxItemInfo> ItemsInfo
        {
            get { return _itemsInfo; }
            set { Set(() => ItemsInfo, ref _itemsInfo, value); }
        }

        public Boolean IsWatching
        {
            get { return _isWatching; }
            set { Set(() => IsWatching, ref _isWatching, value); }
        }

        public UInt32 CanAwardCount
        {
            get { return _canAwardCount; }
            set { Set(() => CanAwardCount, ref _canAwardCount, value); }
        }

        public Boolean IsAllAwarded
        {
            get { return _isAllAwarded; }
            set { Set(() => IsAllAwarded, ref _isAllAwarded, value); }
        }

        public Boolean IsTimeKeeping
        {
            get { return _isTimeKeeping; }
            set { Set(() => IsTimeKeeping, ref _isTimeKeeping, value); }
        }

        public UInt32 ShowTime
        {
            get { return _showTime; }
            set { Set(() => ShowTime, ref _showTime, value); }
        }

        public Boolean IsLogin
        {
            get { return _isLogin; }
            set { Set(() => IsLogin, ref _isLogin, value); }
        }

        /// <summary>
        /// Counts seconds for the current box. As a System.Timers.Timer, its Elapsed runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer _awardLeftTimer = new System.Timers.Timer();
        /// <summary>
        /// Started with each finish request; it fires once 5 s later unless it is stopped first.
        /// </summary>
        private System.Timers.Timer _reqTimer = new System.Timers.Timer();
        #endregion

        #region 主动清除
        /// <summary>
        /// Handles the server's clear push: drops all box state and refetches when the user is both
        /// watching and logged in. _reqTimer and _canDoTask are left as they are.
        /// </summary>
        private async Task TreasureBoxView_EventCleanAsync()
        {
            try
            {
                CanAwardCount = 0;
                _timeKeeping = 0;
                ShowTime = 0;
                if (_awardLeftTimer.Enabled)
                {
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                }
                ResetTaskItemInfo();
                if (IsWatching && IsLogin)  //播放器相应wss并且登录了重新拉取
                {
                    await ReqTreasureBoxInfoDataAsync();
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 离开直播间清除
        /// <summary>
        /// Runs when the view unloads or on the clear live event. It stops both timers and the
        /// countdown but keeps each item's state. Because IsWatching becomes false, a later login
        /// does not fetch until playback starts again.
        /// </summary>
        public override void Cleanup()
        {
            try
            {
                IsWatching = false;
                CanAwardCount = 0;
                _timeKeeping = 0;
                ShowTime = 0;
                if (_awardLeftTimer.Enabled)
                {
                    _awardLeftTimer.Stop();
                    IsTimeKeeping = false;
                }

                if (_reqTimer.Enabled)
                {
                    _reqTimer.Stop();
                    _canDoTask = true;
                }

                foreach (var itemInfo in ItemsInfo)
                {
                    itemInfo.CountTime = 0;
                }
            }
            catch (Exception)
            {
                
            }
        }
        #endregion

        #region 重置界面状态
        /// <summary>
        /// Adds six waiting items with ids 1 to 6; item 1 waits 3 min and the others 10 min each.
        /// </summary>
        private void ResetTaskItemInfo()
        {
            try
            {
                ItemsInfo.Clear();
                ZENTERIX.BoxTaskInfo itemInfo = new ZENTERIX.BoxTaskInfo();
                itemInfo.iStat = 0;
                itemInfo.iItemType = 0;
                itemInfo.iItemCount = 0;
                for (UInt32 i = 1; i <= 6; i++)  //6个
                {
                    ItemsInfo.Add(CreateTreasureBoxItemInfo(i, itemInfo));
                }
            }
            catch (Exception)
            {
                
            }
        }
        #endregion
    }
}
