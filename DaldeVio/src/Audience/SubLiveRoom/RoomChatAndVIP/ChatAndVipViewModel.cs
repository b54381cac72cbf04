/*
 * Drives the chat and VIP panel of a live room. It turns server push packets into PublicMessage
 * rows on an observable list, keeps the VIP count texts and the VIP list, and sends the user's own
 * messages. The constructor subscribes ClientNet_EventWSMsgPush to the network push event and
 * registers for live events through the MvvmLight messenger. A stream start or a hover resets the
 * list, inserts the fixed system notice and re-reads the mobile-bind text. SendPublicMessage and
 * SetUserProfileAsync share the NeedSetUserProfile flag, so a status 905 reply makes the next send
 * set the profile first, and most methods swallow their own exceptions.
 */
using System;
using DravaTor.SubLayout.ChatView.RoomManager;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using ZenterixModuleBase;
using Wup;
using ZENTERIX;
using Wup.Jce;
using GalaSoft.MvvmLight.Threading;
using DaldeVio.TitleBar;
using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP.RoomManager;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// One piece of a split chat message: a text run read from sContent when IsText is true, or an
    /// emoji token in sEmoji otherwise. SpliteMessage fills only the field that matches the flag.
    /// </summary>
    public struct StructContent
    {
        public bool IsText { get; set; } // false is emoji
        public string sContent { get; set; }
        public string sEmoji { get; set; }
    }
    /// <summary>
    /// One row of the public chat list, and the producers below set one Is* flag per row to mark
    /// its kind. IsContent true means the plain SpeakContent is shown, and false means the split
    /// vContent pieces are shown.
    /// </summary>
    public class PublicMessage
    {
        public bool IsTalk { get; set; }
        public bool IsGift { get; set; }
        public bool IsNobleEnter { get; set; }
        public bool IsRoomMgrNotice { get; set; }
        public bool IsSystemNotice { get; set; }
               
        public long Uid { get; set; }
        public long YYImid { get; set; }
        /// <summary>
        /// Each IsHas* flag pairs with the object after it and is set only when that decoration
        /// decoded, so the object stays null whenever its flag is false.
        /// </summary>
        public bool IsHasNoble { get; set; }
        public NobleBase Noble { get; set; }
        public bool IsHasGuard { get; set; }
        public GuardInfo Guard { get; set; }
        public bool IsHasFans { get; set; }
        public BadgeInfo Fans { get; set; }
        public int PropId { get; set; }
        public int PropCount { get; set; }
        public int Pet { get; set; }
        /// <summary>
        /// Nick and SpeakContent default to empty, so rows that never set them, such as gift or
        /// system rows, hold no null text.
        /// </summary>
        public string Nick { get; set; } = "";
        public bool IsContent { get; set; } = true;
        public string SpeakContent { get; set; } = "";
        public List<StructContent> vContent { get; set; } = new List<StructContent>();
        /// <summary>
        /// Taken from the iType of a 10100 decoration, and stays 0 when none is decoded.
        /// </summary>
        public int RoomMgrType { get; set; }
    }
    public class ChatAndVipViewModel : ViewModelBase
    {
        /// <summary>
        /// Fetches the shared room singleton on each read, and its lTid, lSid and lPresenterUid
        /// address the room requests this class sends.
        /// </summary>
        public LiveRoomViewModel LiveRoomVM
        {
            get
            {
                return LiveRoomViewModel.Instance();
            }
        }
        public SubLoginViewModel LoginVM
        {
            get
            {
                return SubLoginViewModel.Instance();
            }
        }
        /// <summary>
        /// Must be assigned before a LiveStreamStart event or a gift push with an effect, since
        /// both of them call it directly.
        /// </summary>
        public DravaTor.SubLayout.ChatView.IBannerFlyout _flyoutCtrl;
        private VipBarListRsp _vipBarList = null;
        /// <summary>
        /// Replaced as a whole by the 6210 push and by GetVipBarListAsysnc. It is set to null at
        /// stream start, so the view drops the old list before the fetch returns.
        /// </summary>
        public VipBarListRsp VipBarList
        {
            get
            {
                return _vipBarList;
            }
            set
            {
                this.Set<VipBarListRsp>("VipBarList", ref this._vipBarList, value);
            }
        }
        /// <summary>
        /// Default count and hint texts, and HoverLive writes these same literals back to reset
        /// them.
        /// </summary>
        private string _sVipCount = "现在观众（0）";
        private string _sVipNotShowCount = "升级贵族或守护可提升排名";
        public string sVipCount
        {
            get
            {
                return _sVipCount;
            }
            set
            {
                this.Set<string>("sVipCount", ref this._sVipCount, value);
            }
        }
        public string sVipNotShowCount
        {
            get
            {
                return _sVipNotShowCount;
            }
            set
            {
                this.Set<string>("sVipNotShowCount", ref this._sVipNotShowCount, value);
            }
        }

        /// <summary>
        /// Bound list of chat rows. Push cases add to it through the UI dispatcher, while the
        /// live-event callback and InsertRoomManagerNotice add to it directly on the caller's
        /// thread.
        /// </summary>
        private ObservableCollection<PublicMessage> _publicMsg = new ObservableCollection<PublicMessage>();
        public ObservableCollection<PublicMessage> PublicMsg
        {
            get
            {
                return _publicMsg;
            }
            set
            {
                this.Set<ObservableCollection<PublicMessage>>("PublicMsg", ref this._publicMsg, value);
            }
        }
        /// <summary>
        /// Set after a send returns status 905 and cleared by any other reply. While it is set, the
        /// next SendPublicMessage calls SetUserProfileAsync before sending.
        /// </summary>
        private bool NeedSetUserProfile = false;
        /// <summary>
        /// Default text, also returned as the fallback by ReadDynamicConfigMobileBindText.
        /// </summary>
        private string _mobileBindText = "发言将需要绑定手机哦~";
        public string MobileBindText
        {
            get
            {
                return _mobileBindText;
            }
            set
            {
                this.Set<string>("MobileBindText", ref this._mobileBindText, value);
            }
        }
        public ChatAndVipViewModel()
        {
            try
            {
                // Every server push goes to ClientNet_EventWSMsgPush, which picks packets by their
                // URI.
                CenterUtility.ClientNet.EventWSMsgPush += new EventHandler<ZENTERIX.WSPushMessage>(this.ClientNet_EventWSMsgPush);
                // Because of the token typeof(ZenterixLiveEventType), only messages sent with that
                // same token reach this callback.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), async (ZenterixLiveEventType obj) =>
                {
                    try
                    {
                        switch(obj)
                        {
                            case ZenterixLiveEventType.LiveStreamStart:
                                {
                                    // The list is cleared before the system notice goes in, so
                                    // each new stream starts with the notice as its first row.
                                    this.PublicMsg.Clear();
                                    this.InsertSystemMessage();
                                    ClearBannerFlyout();
                                    this._flyoutCtrl.Clear();

                                    // The bind text is awaited before the VIP fetch, so the two
                                    // requests run one after the other. An exception in any step
                                    // ends the handler in the empty catch and skips the steps
                                    // after it.
                                    MobileBindText = await ReadDynamicConfigMobileBindText();
                                    this.VipBarList = null;
                                    await this.GetVipBarListAsysnc();
                                    break;
                                }
                            // A hover resets the panel without fetching VIPs again. The counts go
                            // back to their defaults and the existing item list is emptied in
                            // place rather than replaced.
                            case ZenterixLiveEventType.HoverLive:
                                {

                                    this.PublicMsg.Clear();
                                    this.InsertSystemMessage();
                                    this.sVipCount = "现在观众（0）";
                                    this.sVipNotShowCount = "升级贵族或守护可提升排名";
                                    if (this.VipBarList != null && this.VipBarList.vVipBarItem != null)
                                    {
                                        this.VipBarList.vVipBarItem.Clear();
                                    }

                                    MobileBindText = await ReadDynamicConfigMobileBindText();

                                    break;
                                }
                        }


                    }
                    catch (Exception e)
                    {
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        // A method of its own, so that the event handler above loads without the banner control's type.
        private static void ClearBannerFlyout()
        {
            BannerFlyout.Clear();
        }

        /// <summary>
        /// Builds the fixed system-notice row, with IsSystemNotice set, an empty Nick and a
        /// constant text.
        /// </summary>
        private void InsertSystemMessage()
        {
            try
            {
                PublicMessage msg = new PublicMessage();
                msg.IsSystemNotice = true;
                msg.Nick = "";
                msg.SpeakContent = "系统消息：星河官方倡导绿色直播，对直播内容进行24小时在线巡查。任何传播违法、违规、低俗、暴力等不良信息的行为将会封停账号。切勿与他人私下交易转账，以免上当受骗。";

                PublicMsg.Add(msg);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Splits chat text into text and emoji pieces around each "/{" marker. An emoji token is 5
        /// characters long when its fifth character is 'o', 'n', 'i' or 'l', otherwise 4, and it
        /// takes whatever remains when fewer than 4 characters are left. Example: "hi/{dx/{abn!"
        /// gives text "hi", emoji "/{dx" (its fifth character is '/'), emoji "/{abn", then text
        /// "!". The list is appended to and never cleared, and an exception keeps the pieces added
        /// so far.
        /// </summary>
        private void SpliteMessage(string s, ref List<StructContent> vMessage)
        {
            try
            {
                int index = -1;
                while ((index = s.IndexOf("/{")) != -1)
                {
                    string sEmoji = "";
                    // A marker at position 0 has no text before it, so no empty text piece is
                    // added.
                    if (index != 0)
                    {
                        StructContent InsertText = new StructContent();
                        InsertText.IsText = true;
                        InsertText.sContent = s.Substring(0, index);

                        vMessage.Add(InsertText);
                    }

                    // /{iiii} 目前有2种类型的表情 5个字符或4个字符
                    if (index + 5 <= s.Length)
                    {
                        // The index+5 check above makes sure index+4 exists before this character
                        // is read.
                        char symbol = s.ElementAt(index + 4);
                        if (symbol == 'o' || symbol == 'n' || symbol == 'i' || symbol == 'l')
                        {
                            sEmoji = s.Substring(index, 5);
                        }
                        else
                        {
                            // 因为我们的长度判定出来的，可能符号在字符串的中间位置
                            sEmoji = s.Substring(index, 4);
                        }

                    }
                    else if (index + 4 <= s.Length)
                    {
                        sEmoji = s.Substring(index, 4);
                    }
                    else
                    {
                        // With fewer than 4 characters left, the tail from the marker becomes the
                        // emoji. That tail is at least "/{", so each pass consumes something and
                        // the loop ends.
                        sEmoji = s.Substring(index, s.Length - index);
                    }
                    if (sEmoji.Length > 0)
                    {
                        StructContent InsertEmoji = new StructContent();
                        InsertEmoji.IsText = false;
                        InsertEmoji.sEmoji = sEmoji;
                        vMessage.Add(InsertEmoji);

                        // The token reaches the end of the string, so nothing is left for the
                        // trailing-text step.
                        if (index + sEmoji.Length >= s.Length)
                        {
                            s = "";
                            break;
                        }
                        s = s.Substring(index + sEmoji.Length);
                    }

                }
                // Holds the text after the last token, or the whole string when it had no marker.
                if (s.Length > 0)
                {
                    StructContent lasttext = new StructContent();
                    lasttext.IsText = true;
                    lasttext.sContent = s;
                    vMessage.Add(lasttext);
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs on whatever thread raises the push event. Each case decodes e.sMsg into its own Jce
        /// type inside its own try, so a packet that fails to decode is dropped, and unknown URIs
        /// fall through to default.
        /// </summary>
        void ClientNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            if (e == null)
                return;
            
            switch (e.iUri)
            {
                // 公屏消息
                case 1400L:
                    {
                        try
                        {
                            JceInputStream _is = new JceInputStream(e.sMsg.ToArray());
                            ZENTERIX.MessageNotice ret = new ZENTERIX.MessageNotice();
                            ret.ReadFrom(_is);

                            // 0 or 1, all
                            if (ret.iShowMode != 0 && ret.iShowMode != 1)
                            {
                                // Any show mode other than 0 or 1 drops the message before a row
                                // is built.
                                return;
                            }
                            PublicMessage msg = new PublicMessage();
                            msg.IsTalk = true;
                            msg.IsGift = false;
                            msg.IsRoomMgrNotice = false;

                            msg.Nick = ret.tUserInfo.sNickName;
                            msg.Uid = ret.tUserInfo.lUid;
                            msg.YYImid = ret.tUserInfo.lImid;

                            string speak_content = ret.sContent;
                            // Splitting happens only when the text is longer than 3 characters and
                            // holds "/{". When it yields no pieces, IsContent stays true.
                            if (speak_content.Length > 3 && speak_content.IndexOf("/{") != -1)
                            {
                                List<StructContent> vMessage = new List<StructContent>();
                                SpliteMessage(speak_content, ref vMessage);
                                if (vMessage.Count > 0)
                                {
                                    msg.IsContent = false;
                                    msg.vContent = vMessage;
                                }
                            }
                            else
                            {
                                msg.SpeakContent = speak_content;
                            }

                            // Each decoration prefix is read by its iAppId. A payload is used only
                            // when it has more than 10 bytes and ReadJceStruct reports success, so
                            // short or broken payloads leave the flag false. Unknown ids are
                            // skipped, and a later prefix with the same id overwrites an earlier
                            // one.
                            foreach (ZENTERIX.DecorationInfo vpre in ret.vDecorationPrefix)
                            {
                                int iAppID = vpre.iAppId;
                                switch (iAppID)
                                {
                                    // fans badge (10400)
                                    case 10400:
                                        {
                                            ZENTERIX.BadgeInfo fans = new BadgeInfo();
                                            if (vpre.vData.Count > 10 && WupHelper.ReadJceStruct(fans, vpre.vData))
                                            {
                                                msg.Fans = fans;
                                                msg.IsHasFans = true;
                                            }

                                        }
                                        break;

                                    // guard (10300)
                                    case 10300:
                                        {
                                            ZENTERIX.GuardInfo guard = new GuardInfo();
                                            if (vpre.vData.Count > 10 && WupHelper.ReadJceStruct(guard, vpre.vData))
                                            {
                                                msg.Guard = guard;
                                                msg.IsHasGuard = true;
                                            }

                                        }
                                        break;

                                    // noble (10200)
                                    case 10200:
                                        {
                                            ZENTERIX.NobleBase noble = new ZENTERIX.NobleBase();
                                            if (vpre.vData.Count > 10 && WupHelper.ReadJceStruct(noble, vpre.vData))
                                            {
                                                msg.Noble = noble;
                                                msg.IsHasNoble = true;
                                            }

                                        }
                                        break;

                                    // ext RoomMgr (10100)
                                    case 10100:
                                        {
                                            ZENTERIX.GetUserTypeRsp roommgr = new GetUserTypeRsp();
                                            if (vpre.vData.Count > 10 && WupHelper.ReadJceStruct(roommgr, vpre.vData))
                                            {
                                                msg.RoomMgrType = roommgr.iType;
                                            }
                                        }
                                        break;
                                }
                            }

                            // The row is built on the push thread, and only the Add is posted to
                            // the UI thread, where the bound ObservableCollection is changed.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                PublicMsg.Add(msg);
                            });
                        }
                        catch { }


                    }
                    break;

                // 礼物飘屏物品房间广播包
                case 6501L:
                    {
                        try
                        {
                            JceInputStream _is = new JceInputStream(e.sMsg.ToArray());
                            ZENTERIX.SendItemSubBroadcastPacket send = new ZENTERIX.SendItemSubBroadcastPacket();
                            send.ReadFrom(_is);

                            // A gift row carries the item type, the count and the sender. The row
                            // is added whether or not an animation follows.
                            PublicMessage msg = new PublicMessage();
                            msg.IsTalk = false;
                            msg.IsGift = true;
                            msg.Nick = send.sSenderNick;
                            msg.PropId = send.iItemType;
                            msg.PropCount = send.iItemCount;
                            msg.Uid = send.lSenderUid;

                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                PublicMsg.Add(msg);
                            });

                            // 礼物飘屏动画
                            if (send.iColorEffectType >= 0)
                            {
                                // A non-negative iColorEffectType starts the floating animation,
                                // with a noble level parsed from sExpand that is 0 when absent.
                                // Casting lSenderUid to uint keeps its low 32 bits.
                                int nobleLevel = GetNobleLevel(send.sExpand);
                                this._flyoutCtrl.InsertAnim(send.iColorEffectType, send.iItemType, send.iItemCount, send.sSenderNick, (uint)send.lSenderUid, send.iItemGroup, nobleLevel);
                            }

                        }
                        catch { }
                    }
                    break;

                // 贵宾列表
                case 6210L:
                    {
                        try
                        {
                            JceInputStream _is = new JceInputStream(e.sMsg.ToArray());
                            ZENTERIX.VipBarListRsp ret = new VipBarListRsp();
                            ret.ReadFrom(_is);
                            
                            // Same count and hint rule as GetVipBarListAsysnc. From 100 up, the
                            // hint gives the number of VIPs beyond the first 100, so iTotal 130
                            // gives 30; below 100 the default hint is used.
                            sVipCount = string.Format("现场贵宾（{0}）", ret.iTotal);
                            if (ret.iTotal < 100)
                            {
                                sVipNotShowCount = "升级贵族或守护可提升排名";
                            }
                            else
                            {
                                sVipNotShowCount = string.Format("余下{0}位贵宾未被展示，升级贵族或守护可提升排名", ret.iTotal - 100);
                            }
                            this.VipBarList = ret;

                        }
                        catch { }
                    }
                    break;

                //进入房间时的横幅
                case 6110L:
                    {
                        try
                        {
                            JceInputStream _is = new JceInputStream(e.sMsg.ToArray());
                            VipEnterBanner ret = new VipEnterBanner();
                            ret.ReadFrom(_is);

                            // Only entrants with a noble record and a positive iNoblePet get a
                            // row, and other banners are ignored.
                            if (ret.tNobleInfo != null && ret.tNobleInfo.iNoblePet > 0)
                            {

                                PublicMessage msg = new PublicMessage();
                                msg.IsNobleEnter = true;
                                msg.Pet = ret.tNobleInfo.iNoblePet;
                                msg.Nick = ret.sNickName;


                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    PublicMsg.Add(msg);
                                });

                            }

                        }
                        catch { }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Requests VIP entries for the current room and presenter with an empty UserId. A null
        /// reply or any exception leaves the count, the hint and the list unchanged.
        /// </summary>
        public async Task GetVipBarListAsysnc()
        {
            try
            {

                ZENTERIX.VipListReq req = new VipListReq();
                req.tUserId= new UserId();
                req.lTid = LiveRoomVM.lTid;
                req.lSid = LiveRoomVM.lSid;
                req.lPid = LiveRoomVM.lPresenterUid;
                // iStart 1 and iCount 100 match the threshold of 100 used for the hidden-count
                // hint below.
                req.iStart = 1;
                req.iCount = 100;

                ZENTERIX.VipBarListRsp ret = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.VipListReq, ZENTERIX.VipBarListRsp>(req, "getVipBarList", true, "liveui");
                if (ret != null)
                {
                    sVipCount = string.Format("现场贵宾（{0}）", ret.iTotal);
                    if (ret.iTotal < 100)
                    {
                        sVipNotShowCount = "升级贵族或守护可提升排名";
                    }
                    else
                    {
                        sVipNotShowCount = string.Format("余下{0}位贵宾未被展示，升级贵族或守护可提升排名", ret.iTotal - 100);
                    }
                    this.VipBarList = ret;
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns true when the server replied, and also when speaking is not allowed. It returns
        /// false only when no reply came or the send threw. On status 905 it sets
        /// NeedSetUserProfile and sends "ShowMobileBindWnd" through the messenger with the token
        /// typeof(SendMessageRsp).
        /// </summary>
        public async Task<bool> SendPublicMessage(string sContent)
        {
            try
            {
                // 是否允许发言
                if(!RoomMgrViewModel.Instance().IsUserCanSpeak())
                {
                    return true;
                }
                if (NeedSetUserProfile)
                {
                    // The result of the profile call is ignored, and the message is sent either
                    // way.
                    await this.SetUserProfileAsync();
                }
                SendMessageReq req = new SendMessageReq();
                req.tUserId = CenterUtility.ClientNet.UserId;
                req.lTid = LiveRoomVM.lTid;
                req.lSid = LiveRoomVM.lSid;
                req.sContent = sContent;

                ZENTERIX.SendMessageRsp ret = await CenterUtility.ClientNet.WSSendAsync<ZENTERIX.SendMessageReq, ZENTERIX.SendMessageRsp>(req, "sendMessage", "liveui");
                if (ret != null)
                {
                    // Only the status is checked: any status other than 905 clears the flag and
                    // still returns true.
                    if(ret.iStatus == 905)
                    {
                        NeedSetUserProfile = true;

                        // send the message to mobile wnd
                        Messenger.Default.Send<string>("ShowMobileBindWnd", typeof(SendMessageRsp));
                    }
                    else
                    {                    
                        NeedSetUserProfile = false;                       
                    }
                    return true;

                }

            }
            catch { }
            return false;

        }
        /// <summary>
        /// Sends a profile request that carries only the user id. It returns true when any reply
        /// comes back, whatever its content.
        /// </summary>
        private async Task<bool> SetUserProfileAsync()
        {
            try
            {
                ZENTERIX.SetUserProfileReq req = new SetUserProfileReq();
                req.tId = CenterUtility.ClientNet.UserId;

                ZENTERIX.SetUserProfileRsp ret = await CenterUtility.ClientNet.WSSendAsync<ZENTERIX.SetUserProfileReq, ZENTERIX.SetUserProfileRsp>(req, "setUserProfile", "mobileui");
                if (ret != null)
                {
                    return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Appends a room-manager row directly, without the dispatcher, so the Add runs on the
        /// caller's thread.
        /// </summary>
        public void InsertRoomManagerNotice(string content)
        {
            try
            {
                PublicMessage msg = new PublicMessage();
                msg.IsRoomMgrNotice = true;
                msg.SpeakContent = content;

                PublicMsg.Add(msg);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Asks the dynamic config service for the "MobileBindText" key with the parameter
        /// zenterix_pc_mobile_bind set to 1. When the first call returns null, it retries once with
        /// the fourth argument false. A null reply, a missing key, an empty value or an exception
        /// each fall back to the default text.
        /// </summary>
        private async Task<string> ReadDynamicConfigMobileBindText()
        {
            try
            {

                GetDynamicConfigReq tReq = new GetDynamicConfigReq();
                tReq.tId = new ZENTERIX.UserId();
                tReq.mpParams = new Dictionary<string, string>();
                tReq.mpParams.Add("zenterix_pc_mobile_bind", "1");

                ZENTERIX.GetDynamicConfigRsp ret = await WupHelper.GetAsync<ZENTERIX.GetDynamicConfigReq, ZENTERIX.GetDynamicConfigRsp>(tReq, "mobileui", "getDynamicConfig", true, 3000, false);
                if(ret == null)
                {
                    ret = await Wup.WupHelper.GetAsync<ZENTERIX.GetDynamicConfigReq, ZENTERIX.GetDynamicConfigRsp>(tReq, "mobileui", "getDynamicConfig", false, 3000, false);
                }
                if (ret != null)
                {
                    if (ret.mpConfig != null && ret.mpConfig.ContainsKey("MobileBindText"))
                    {
                        string v = ret.mpConfig["MobileBindText"];
                        if(v != null && v.Length > 0)
                        {
                            return v;
                        }                       
                    }
                }
            }
            catch (Exception) { }
            return "发言将需要绑定手机哦~";
        }
        /// <summary>
        /// Parses the value between nobel_level=" and the next quote out of the expand text. For
        /// example, 'a nobel_level="3" b' yields "3" and so 3. Empty input, a missing marker or
        /// closing quote, an empty value, or a value Convert.ToInt32 rejects each give 0.
        /// </summary>
        private int GetNobleLevel(string expand)
        {
            try
            {
                if (expand == null || expand.Length == 0)
                {
                    return 0;
                }

                string nobel_level = "nobel_level=\"";
                int level_start = expand.IndexOf(nobel_level);
                if (level_start == -1)
                {
                    return 0;
                }

                // The search starts after the marker, so the opening quote inside the marker is
                // not found again.
                int level_end = expand.IndexOf("\"", level_start + nobel_level.Length);
                if (level_end == -1)
                {
                    return 0;
                }

                string levelStr = expand.Substring(level_start + nobel_level.Length, level_end - level_start - nobel_level.Length);
                if (levelStr == null || levelStr.Length == 0)
                {
                    return 0;
                }

                int level = Convert.ToInt32(levelStr);
                return level;
            }
            catch (Exception) { }
            return 0;
        }
    }


}
