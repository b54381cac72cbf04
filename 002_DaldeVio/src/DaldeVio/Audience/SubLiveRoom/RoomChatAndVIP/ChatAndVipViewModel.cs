/*
 * Keeps a live room's public chat feed and VIP bar in step with the server for the chat-and-VIP
 * panel. Pushed websocket messages reach ClientNet_EventWSMsgPush and are decoded by their URI.
 * Chat, gift and noble-entry lines are appended to PublicMsg on the UI thread, and a VIP bar push
 * replaces VipBarList. Entering a room, announced through the messenger, clears the feed and the
 * bar and then fetches the first VIP page with GetVipBarListAsysnc. SendPublicMessage posts the
 * user's own chat text; it does not add a line to PublicMsg itself.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using ZenterixModuleBase;
using RenriTro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Wup;
using Wup.Jce;
using IOPath = System.IO.Path;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// One row of the public feed. The Is* flags say what kind of row it is and which fields are
    /// filled: talk rows use Nick, Content and the optional Guard, Noble and Fans; gift rows use
    /// Nick, PropId and PropCount; noble-entry rows use Nick and Pet.
    /// </summary>
    internal class PublicMessage
    {
        public bool IsTalk { get; set; }
        public bool IsGift { get; set; }
        public bool IsNobleEnter { get; set; }
        public string Nick { get; set; }
        public bool IsHasNoble { get; set; }
        public NobleBase Noble { get; set; }
        public bool IsHasGuard { get; set; }
        public GuardInfo Guard { get; set; }
        public bool IsHasFans { get; set; }
        public BadgeInfo Fans { get; set; }
        public string Content { get; set; }
        public int PropId { get; set; }
        public int PropCount { get; set; }
        public int Pet { get; set; }
    }

    internal class ChatAndVipViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared room singleton that supplies the lTid, lSid and presenter uid used to build each
        /// request below.
        /// </summary>
        public LiveRoomViewModel LiveRoomVM
        {
            get { return LiveRoomViewModel.Instance(); }
        }

        public DaldeVio.TitleBar.SubLoginViewModel LoginVM
        {
            get { return DaldeVio.TitleBar.SubLoginViewModel.Instance(); }
        }

        /// <summary>
        /// Null between entering a room and the first fetch or push. After that it is replaced
        /// whole, never edited in place.
        /// </summary>
        private VipBarListRsp _vipBarList = null;
        public VipBarListRsp VipBarList
        {
            get
            {
                return this._vipBarList;
            }
            set
            {
                base.Set<VipBarListRsp>("VipBarList", ref this._vipBarList, value, false);
            }
        }

        private string _sVipCount = "现在观众（0）";
        /// <summary>
        /// Rewritten from iTotal with the same format string by both the fetch and the VIP bar
        /// push.
        /// </summary>
        public string sVipCount
        {
            get
            {
                return this._sVipCount;
            }
            set
            {
                base.Set<string>("sVipCount", ref this._sVipCount, value, false);
            }
        }

        private string _sVipNotShowCount = "升级贵族或守护可提升排名";
        /// <summary>
        /// Chosen by comparing iTotal with 100, the page size GetVipBarListAsysnc asks for.
        /// </summary>
        public string sVipNotShowCount
        {
            get
            {
                return this._sVipNotShowCount;
            }
            set
            {
                base.Set<string>("sVipNotShowCount", ref this._sVipNotShowCount, value, false);
            }
        }


        private ObservableCollection<PublicMessage> _publicMsg = new ObservableCollection<PublicMessage>();
        /// <summary>
        /// Appended to only through the dispatcher in the push handler, cleared here on room entry,
        /// and capped and cleared by ChatCtrl's timer.
        /// </summary>
        public ObservableCollection<PublicMessage> PublicMsg
        {
            get
            {
                return this._publicMsg;
            }
            set
            {
                base.Set<ObservableCollection<PublicMessage>>("PublicMsg", ref this._publicMsg, value, false);
            }
        }


        public ChatAndVipViewModel()
        {
            try
            {
                // No matching -= appears in this class, so the handler sees every push for the
                // life of this object, whether or not a room is open.
                CenterUtility.ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;

                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType),
                    async obj =>
                    {
                        try
                        {
                            if (obj == ZenterixLiveEventType.EnterLiveRoom)
                            {
                                // Old lines and the old bar are dropped before the fetch, so a
                                // slow or failed request never leaves the previous room's data on
                                // show.
                                this.PublicMsg.Clear();
                                this.VipBarList = null;
                                    await GetVipBarListAsysnc();
                            }
                        }
                        catch { }
                    });
            }
            catch { }
        }

        /// <summary>
        /// Routes each push by iUri; URIs other than the four handled here are ignored. Each branch
        /// has its own empty catch, so a payload that fails to decode is dropped without affecting
        /// later pushes.
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            if (e == null)
                return;

            if (e.iUri == 1400)
            {
                #region 解析聊天

                try
                {
                    JceInputStream jisRet = new JceInputStream(e.sMsg.ToArray());
                    MessageNotice rsp = new MessageNotice();
                    rsp.ReadFrom(jisRet);

                    var talkmsg = new PublicMessage();
                    talkmsg.IsTalk = true;
                    talkmsg.IsGift = false;
                    talkmsg.Nick = rsp.tUserInfo.sNickName;
                    talkmsg.Content = rsp.sContent;
                    // Zero or more decorations may be attached. An unknown iAppId is skipped, a
                    // failed ReadJceStruct leaves the matching Is* flag false, and a repeated app
                    // id lets the last successful decode win.
                    foreach (DecorationInfo dec in rsp.vDecorationPrefix)
                    {
                        if (dec.iAppId == 10300)  // 守护称号
                        {
                            var rep = new GuardInfo();
                            if (WupHelper.ReadJceStruct(rep, dec.vData))
                            {
                                talkmsg.Guard = rep;
                                talkmsg.IsHasGuard = true;
                            }
                        }
                        else if (dec.iAppId == 10200) // 贵族
                        {
                            var rep = new NobleBase();
                            if (WupHelper.ReadJceStruct(rep, dec.vData))
                            {
                                talkmsg.Noble = rep;
                                talkmsg.IsHasNoble = true;
                            }
                        }
                        else if (dec.iAppId == 10400) // 铁牌 
                        {
                            var rep = new BadgeInfo();
                            if (WupHelper.ReadJceStruct(rep, dec.vData))
                            {
                                talkmsg.Fans = rep;
                                talkmsg.IsHasFans = true;
                            }
                        }
                    }

                    // PublicMsg backs a bound list, and WPF only allows such a collection to
                    // change on the dispatcher thread, so the add is queued there.
                    DispatcherHelper.CheckBeginInvokeOnUI(
                        () =>
                        {
                            this.PublicMsg.Add(talkmsg);
                        });
                }
                catch
                { }
                #endregion
            }
            else if (e.iUri == 6501)
            {
                #region 解析礼物

                try
                {
                    JceInputStream jisRet = new JceInputStream(e.sMsg.ToArray());
                    SendItemSubBroadcastPacket rsp = new SendItemSubBroadcastPacket();
                    rsp.ReadFrom(jisRet);

                    var talkmsg = new PublicMessage();
                    talkmsg.IsTalk = false;
                    talkmsg.IsGift = true;
                    talkmsg.Nick = rsp.sSenderNick;
                    talkmsg.PropId = rsp.iItemType;
                    // Only the item type and count are kept; turning them into a name or picture
                    // is left to the view.
                    talkmsg.PropCount = rsp.iItemCount;

                    DispatcherHelper.CheckBeginInvokeOnUI(
                        () =>
                        {
                            this.PublicMsg.Add(talkmsg);
                        });
                }
                catch
                { }
                #endregion
            }
            else if (e.iUri == 6210)
            {
                #region 解析标牌贵宾
                try
                {
                    JceInputStream jisRet = new JceInputStream(e.sMsg.ToArray());
                    VipBarListRsp recvipbar = new VipBarListRsp();
                    recvipbar.ReadFrom(jisRet);

                    // Unlike the feed branches, these property sets run on the push thread
                    // directly rather than through the dispatcher.
                    sVipCount = string.Format("现场贵宾（{0}）", recvipbar.iTotal);
                    // Worked example: iTotal 150 gives the text with 50 hidden VIPs; iTotal 99
                    // gives the plain upgrade hint; iTotal 100 gives the hidden-count text with 0.
                    if (recvipbar.iTotal < 100)
                        sVipNotShowCount = "升级贵族或守护可提升排名";
                    else
                        sVipNotShowCount = string.Format("余下{0}位贵宾未被展示，升级贵族或守护可提升排名", recvipbar.iTotal - 100);

                    this.VipBarList = recvipbar;
                }
                catch
                { }

                #endregion
            }
            else if (e.iUri == 6110)
            {
                #region 贵族入场

                try
                {
                    JceInputStream jisRet = new JceInputStream(e.sMsg.ToArray());
                    VipEnterBanner rsp = new VipEnterBanner();
                    rsp.ReadFrom(jisRet);

                    // Only entrants whose noble info has a positive iNoblePet produce a feed line;
                    // other entries, and a missing tNobleInfo, add nothing.
                    if (rsp.tNobleInfo != null && rsp.tNobleInfo.iNoblePet > 0)
                    {
                        var talkmsg = new PublicMessage();
                        talkmsg.IsNobleEnter = true;
                        talkmsg.Pet = rsp.tNobleInfo.iNoblePet;
                        talkmsg.Nick = rsp.sNickName;

                        DispatcherHelper.CheckBeginInvokeOnUI(
                            () =>
                            {
                                this.PublicMsg.Add(talkmsg);
                            });
                    }
                }
                catch
                { }
                #endregion
            }
        }

        /// <summary>
        /// Requests the first page of the VIP bar for the current room and applies it the same way
        /// as the VIP bar push. A null response or an exception leaves the current values
        /// untouched.
        /// </summary>
        public async Task GetVipBarListAsysnc()
        {
            try
            {
                VipListReq reqlaf = new VipListReq();
                reqlaf.tUserId = new UserId();
                reqlaf.lTid = LiveRoomVM.lTid;
                reqlaf.lSid = LiveRoomVM.lSid;
                reqlaf.lPid = LiveRoomVM.lPresenterUid;
                // Starts at 1 and asks for 100 entries, which is the limit behind the hidden-count
                // text.
                reqlaf.iStart = 1;
                reqlaf.iCount = 100;

                VipBarListRsp rsplaf = await CenterUtility.ClientNet.ReqDataAsync<VipListReq, VipBarListRsp>(reqlaf,
                                                                                                            "getVipBarList",
                                                                                                            true,
                                                                                                            "liveui");

                if (rsplaf != null)
                {
                    sVipCount = string.Format("现场贵宾（{0}）", rsplaf.iTotal);
                    if (rsplaf.iTotal < 100)
                        sVipNotShowCount = "升级贵族或守护可提升排名";
                    else
                        sVipNotShowCount = string.Format("余下{0}位贵宾未被展示，升级贵族或守护可提升排名", rsplaf.iTotal - 100);

                    this.VipBarList = rsplaf;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when a non-null response comes back; a null response or any exception
        /// gives false.
        /// </summary>
        public async Task<bool> SendPublicMessage(string sContent)
        {
            try
            {
                SendMessageReq reqlaf = new SendMessageReq();
                reqlaf.tUserId = CenterUtility.ClientNet.UserId;
                reqlaf.lTid = LiveRoomVM.lTid;
                reqlaf.lSid = LiveRoomVM.lSid;
                reqlaf.sContent = sContent;

                SendMessageRsp rsplaf = await CenterUtility.ClientNet.WSSendAsync<SendMessageReq, SendMessageRsp>(reqlaf, "sendMessage", "liveui");
                if (rsplaf != null)
                {
                    return true;
                }
            }
            catch
            { }

            return false;
        }
    }
}
