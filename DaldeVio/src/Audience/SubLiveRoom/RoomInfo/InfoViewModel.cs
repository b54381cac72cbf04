/*
 * Holds the live room info panel's state: the presenter's announcement, the subscriber count and
 * whether the current user subscribes. Room events from the messenger drive it. Scene-loaded or
 * refresh-all hooks the websocket push handler and fetches the announcement, then the subscription
 * status. Room-closed unhooks the handler and clears the announcement. Login events reset or
 * refetch the subscribe flag, pushes overwrite the count, and the subscribe and unsubscribe
 * methods send relation changes and adjust the count locally. Every request path returns early
 * when LiveRoomVM.lPresenterUid is 0, and exceptions are swallowed throughout.
 */
using System;
using GalaSoft.MvvmLight;
using DaldeVio.ViewModel;
using System.Threading.Tasks;
using ZenterixModuleBase;
using GalaSoft.MvvmLight.Messaging;
using static VelraNor.LoginServer;
using ZENTERIX;
using Wup.Jce;
using GalaSoft.MvvmLight.Command;
using DaldeVio.Properties;
using ZalroVik;

namespace DaldeVio.Audience.SubLiveRoom.RoomInfo
{
    internal class InfoViewModel : ViewModelBase
    {
        // int32  订阅总数
        private int _sSubscribeCount;

        // bool 是否已订阅
        private bool _bSubscribe;

        // 直播公告
        private string _sLiveAnnouncement = "";

        public InfoViewModel()
        {
            try
            {
                CenterUtility.EventLoginSucceed += CenterUtility_EventLoginSucceed;
                CenterUtility.EventLoginOut += CenterUtility_EventLoginOut;

                // The type is also passed as the token, so only messages sent with that same token
                // reach this handler.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), async obj =>
                {
                    try
                    {
                        if (obj == ZenterixLiveEventType.ENTER_ROOM_SCENE_LOADED || obj == ZenterixLiveEventType.ENTER_ROOM_REFRESH_ALL)
                        {
                            // Count pushes are applied from here until the room-closed branch
                            // removes this handler.
                            CenterUtility.ClientNet.EventWSMsgPush += OnEventWSMsgPush;

                            // Each fetch catches its own errors, so the status fetch still runs
                            // after a failed announcement request.
                            await GetLiveAnnouncementAsync();
                            await GetSubscribeStatus();
                        }
                        else if (obj == ZenterixLiveEventType.LIVE_ROOM_CLOSED_SHOW_REPORT)
                        {
                            CenterUtility.ClientNet.EventWSMsgPush -= OnEventWSMsgPush;

                            // Cleared so a closed room shows no leftover announcement text.
                            sLiveAnnouncement = "";
                        }
                    }
                    catch
                    { }
                });
            }
            catch
            { }
        }

        private void CenterUtility_EventLoginOut(object sender, object e)
        {
            try
            {
                // Only the flag is reset on logout; the count keeps its last value.
                bSubscribe = false;
            }
            catch (Exception)
            { }
        }

        private async void CenterUtility_EventLoginSucceed(object sender, object e)
        {
            try
            {
                // Refetched only while in a live room, since the status is tied to the current
                // presenter.
                if (MainVM.bLiveRoom == true)
                {
                    await GetSubscribeStatus();
                }
            }
            catch (Exception)
            { }
        }
        private void OnEventWSMsgPush(object sender, WSPushMessage e)
        {
            if (e == null)
            {
                return;
            }

            try
            {
                // 订阅推送
                if (e.iUri == 3104)
                {
                    // The payload is JCE-encoded; the decoded iToCount replaces the count outright
                    // rather than adding to it.
                    JceInputStream inputStream = new JceInputStream(e.sMsg.ToArray());
                    SubscribeInfoNotify pushSubscribe = new SubscribeInfoNotify();
                    pushSubscribe.ReadFrom(inputStream);

                    sSubscribeCount = pushSubscribe.iToCount;
                }
            }
            catch
            { }
        }

        public LiveRoomViewModel LiveRoomVM
        {
            get
            {
                // Resolved on every access, so requests always use the current room's presenter.
                return LiveRoomViewModel.Instance();
            }
        }

        public MainViewModel MainVM
        {
            get
            {
                return MainViewModel.Instance();
            }
        }

        public string sLiveAnnouncement
        {
            get
            {
                return _sLiveAnnouncement;
            }

            set
            {
                // MvvmLight's Set raises PropertyChanged only when the value actually changes.
                Set(() => sLiveAnnouncement, ref _sLiveAnnouncement, value);
            }
        }

        public int sSubscribeCount
        {
            get
            {
                return _sSubscribeCount;
            }

            set
            {
                Set(() => sSubscribeCount, ref _sSubscribeCount, value);
            }
        }

        public bool bSubscribe
        {
            get
            {
                return _bSubscribe;
            }

            set
            {
                Set(() => bSubscribe, ref _bSubscribe, value);

            }
        }

        public async Task GetLiveAnnouncementAsync()
        {
            try
            {
                GarteNo.LogUtility.MainLog.Info("InfoViewModel.GetLiveAnnouncementAsync");
                // Without a presenter there is nothing to fetch, and the old announcement stays.
                if (LiveRoomVM.lPresenterUid == 0)
                {
                    return;
                }

                var request = new LiveAnnouncementFetchReq();
                // This request carries a fresh UserId, while the relation requests below send the
                // client's own.
                request.tId = new UserId();
                request.lUId = LiveRoomVM.lPresenterUid;

                var rsp = await CenterUtility.ClientNet.ReqDataAsync<LiveAnnouncementFetchReq, LiveAnnouncementFetchRsp>(request, "getPresenterLiveAnnouncement", true, "liveui");
                if (rsp != null)
                {
                    // Newlines become spaces to keep the text on one line, e.g. "Hi\nall" shows as
                    // "Hi all".
                    sLiveAnnouncement = rsp.sLiveAnnouncement.Replace('\n', ' ');
                }
            }
            catch
            { }
        }

        public async Task GetSubscribeStatus()
        {
            try
            {
                // Reset first, so a zero presenter uid or an empty count response shows 0 instead
                // of the previous room's count.
                sSubscribeCount = 0;
                if (LiveRoomVM.lPresenterUid == 0)
                {
                    return;
                }

                // 获取是否已订阅
                if (!Server.bLoginSucceed)
                {
                    // Logged-out users get false without a request, but the count request below is
                    // still sent.
                    bSubscribe = false;
                }
                else
                {
                    var relationRequest = new GetRelationReq();
                    relationRequest.tId = CenterUtility.ClientNet.UserId;
                    relationRequest.lUid = LiveRoomVM.lPresenterUid;

                    var relationRsp = await CenterUtility.ClientNet.ReqDataAsync<GetRelationReq, GetRelationRsp>(relationRequest, "getRelation", false, "huyauserui");
                    if (relationRsp != null && relationRsp.tItem != null)
                    {
                        // Tests the low bit of iRelation: 3 gives true, 2 gives false. A null
                        // response or item leaves the flag unchanged.
                        bSubscribe = (relationRsp.tItem.iRelation & 1) == 1;
                    }
                }

                // 获取订阅总数接口
                var request = new RelationCountReq();
                request.tId = CenterUtility.ClientNet.UserId;
                request.lUid = LiveRoomVM.lPresenterUid;
                request.iRelation = 1;

                var rsp = await CenterUtility.ClientNet.ReqDataAsync<RelationCountReq, RelationCountRsp>(request, "getRelationCount", false, "huyauserui");
                if (rsp != null)
                {
                    if (rsp.tCount != null)
                    {
                        // A null tCount leaves the count at the 0 set above.
                        sSubscribeCount = rsp.tCount.iSubscribeFromCount;
                    }
                }
                GarteNo.LogUtility.MainLog.Info("InfoViewModel.GetSubscribeStatus");
            }
            catch
            { }
        }

        public async Task SubscribeHandle()
        {
            try
            {
                if (LiveRoomVM.lPresenterUid == 0)
                {
                    return;
                }

                // 添加订阅
                var request = new ModRelationReq();
                request.tId = CenterUtility.ClientNet.UserId;
                request.lUid = LiveRoomVM.lPresenterUid;
                request.iOp = 1;

                var rsp = await CenterUtility.ClientNet.ReqDataAsync<ModRelationReq, ModRelationRsp>(request, "addSubscribe", false, "huyauserui");
                if (rsp != null)
                {
                    // An empty sMessage counts as success; any text leaves the flag false and is
                    // shown to the user.
                    bSubscribe = rsp.sMessage.Length == 0 ? true : false;
                    if (bSubscribe)
                    {
                        // The count is adjusted locally rather than refetched, e.g. 10 becomes 11,
                        // until a push or refresh overwrites it.
                        sSubscribeCount++;
                    }

                    if (rsp.sMessage.Length != 0)
                    {
                        ShowRefusal(rsp.sMessage);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        // A method of its own, so that the subscribe logic above loads without the message box's window type.
        private static void ShowRefusal(string sMessage)
        {
            // The server's message is shown as received.
            LibMessageBox.Show(sMessage);
        }

        public async Task UnSubscribeHandle()
        {
            try
            {
                if (LiveRoomVM.lPresenterUid == 0)
                {
                    return;
                }

                // 取消订阅
                var request = new ModRelationReq();
                request.tId = CenterUtility.ClientNet.UserId;
                request.lUid = LiveRoomVM.lPresenterUid;
                request.iOp = 2;

                var rsp = await CenterUtility.ClientNet.ReqDataAsync<ModRelationReq, ModRelationRsp>(request, "delSubscribe", false, "huyauserui");
                if (rsp != null)
                {
                    // Here an empty sMessage means the removal succeeded and clears the flag. Any
                    // text sets the flag to true, leaves the count alone and is not shown.
                    bSubscribe = rsp.sMessage.Length == 0 ? false : true;
                    if (!bSubscribe)
                    {
                        // Local decrement, e.g. 11 becomes 10, later replaced by any push or
                        // refetch.
                        sSubscribeCount--;
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
