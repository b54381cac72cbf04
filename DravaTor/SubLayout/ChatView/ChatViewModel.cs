/*
 * Holds the single public-chat collection that the chat panel binds to, and fills it from
 * web-socket pushes, room state changes and local notices. Instance() creates the one object on
 * first use, and its constructor subscribes to pushes, preview state and login events, so these
 * subscriptions are made once for the process. Pushes are decoded as Jce structs into
 * PublicMessage objects, chosen by type code, and every add from a push is marshalled to the UI
 * dispatcher. A preview state of "1" resets the list and the banner and tells the gift, fans and
 * room manager services the room is live; any other state tells them it closed. SendPublicMessage
 * sends typed text over the same connection and reports success as a bool.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using DravaTor.SubLayout.ChatView.Expression;
using System.Threading.Tasks;
using System.Collections.Generic;
using Wup.Jce;
using System.Linq;
using ZenterixModuleBase;
using RenriTro.ViewModel;
using ZenterixFans;
using System.Windows;

namespace DravaTor.SubLayout.ChatView
{
    public class ChatViewModel : ViewModelBase
    {
        #region Properity
        /// <summary>
        /// 公聊消息总线
        /// </summary>
        private ObservableCollection<PublicMessage> _publicMsg = new ObservableCollection<PublicMessage>();
        /// <summary>
        /// Bound by ChatContentCtrl's list, whose timer empties it past 1000 items and when the
        /// preview stops.
        /// </summary>
        public ObservableCollection<PublicMessage> PublicMsg
        {
            get { return _publicMsg; }
            set
            {
                Set(() => PublicMsg, ref _publicMsg, value);
            }
        }


        /// <summary>
        /// 已登录
        /// </summary>
        private bool _isLogined = false;
        public bool IsLogined
        {
            get { return _isLogined; }
            set { Set(() => IsLogined, ref _isLogined, value); }
        }
        #endregion
        //礼物播放窗口接口 (kept as object, so that the view model loads where WPF is missing, as in the tests under Mono)
        private object _flyoutCtrl;
        /// <summary>
        /// The getter yields null until ChatContentCtrl.Grid_Loaded stores the banner control, and
        /// for any stored value that is not a BannerFlyoutCtrl.
        /// </summary>
        public BannerFlyoutCtrl FlyoutCtrl { get { return _flyoutCtrl as BannerFlyoutCtrl; } set { _flyoutCtrl = value; } }

        private static ChatViewModel _instance;
        public static ChatViewModel Instance()
        {
            // Lazily creates the only instance on the first call; both chat controls and the push
            // handlers share it.
            return _instance ?? (_instance = new ChatViewModel());
        }

        private ChatViewModel()
        {
            try
            {
                //WS推送
                AnchorViewModel.Instance().PresenterNet.EventWSMsgPush += ClientNet_EventWSMsgPush;

                // The chat control subscribes to this event too; its handler manages the timer and
                // clears the list when the state is not "1".
                AnchorViewModel.Instance().EventPreviewStateChanged += ChatViewModel_EventPreviewStateChanged;

                VelraNor.LoginServer.Server.EventLoginSuccess += Server_EventLoginSuccess;
                VelraNor.LoginServer.Server.EventLoginOut += Server_EventLoginOut;
                // The panel may be made after the login.
                IsLogined = VelraNor.LoginServer.Server.bLoginSucceed;

                //初始化emoji表情
                YYEmojiSource.Instance().Initialize();
            }
            catch { }
        }
        
        /// <summary>
        /// 房间状态改变
        /// </summary>
        private void ChatViewModel_EventPreviewStateChanged(object sender, object e)
        {
            try
            {
                // State "1" clears the list and makes the fixed system notice its first line.
                if (e.ToString() == "1")
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PublicMsg.Clear();
                        InsertSystemMessage();
                        if (FlyoutCtrl != null)
                        {
                            // Clears banner animations left over from the previous session.
                            FlyoutCtrl.Clear();
                        }

                        //通知礼物环
                        var uid = AnchorViewModel.Instance().UserId.lUid;
                        var lTid = AnchorViewModel.Instance().lTid;
                        var lSid = AnchorViewModel.Instance().lSid;
                        // The same uid, tid and sid are passed to the gift and fans services,
                        // while the room manager view model gets only the event type.
                        PropSeverViewModel.Instance().LiveEvent(ZenterixLiveEventType.LetSee, uid, lTid, lSid, 0);
                        //通知粉丝团
                        ZenterixFansServer.Instance().LiveEvent(ZenterixLiveEventType.LetSee, uid, lTid, lSid, 0);


                        RoomManager.RoomMgrViewModel.Instance().LiveEvent(ZenterixLiveEventType.LetSee);

                    });
                }
                else
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        //通知礼物环
                        var uid = AnchorViewModel.Instance().UserId.lUid;
                        var lTid = AnchorViewModel.Instance().lTid;
                        var lSid = AnchorViewModel.Instance().lSid;
                        // Sends the same notifications as above with Closed. The chat list is left
                        // to ChatContentCtrl, which empties it for this state.
                        PropSeverViewModel.Instance().LiveEvent(ZenterixLiveEventType.Closed, uid, lTid, lSid, 0);
                        //通知粉丝团
                        ZenterixFansServer.Instance().LiveEvent(ZenterixLiveEventType.Closed, uid, lTid, lSid, 0);

                        RoomManager.RoomMgrViewModel.Instance().LiveEvent(ZenterixLiveEventType.Closed);

                    });
                }
            }
            catch (Exception ex)
            {

            }
        }

        
        /// <summary>
        /// 登出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void Server_EventLoginOut(object sender, object e)
        {
            try
            {
                IsLogined = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Server_EventLoginSuccess(object sender, object e)
        {
            try
            {
                IsLogined = true;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds directly to the collection without the dispatcher, unlike the push handler; the
        /// state handler calls it from inside its dispatcher lambda.
        /// </summary>
        public void InsertSystemMessage()
        {
            try
            {
                PublicMessage message = new PublicMessage();
                message.IsSystemNotice = true;
                message.Nick = "";
                message.SpeakContent = "系统消息：虎牙官方倡导绿色直播，对直播内容进行24小时在线巡查。任何传播违法、违规、低俗、暴力等不良信息的行为将会封停账号。切勿与他人私下交易转账，以免上当受骗。";
                PublicMsg.Add(message);
            }
            catch(Exception ex)
            { }
        }

        #region WS事件
        /// <summary>
        /// Dispatches on the push type code and ignores unknown codes. Each branch swallows its own
        /// decoding errors, so a bad packet drops only that one message.
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            if (e == null)
            {
                return;
            }

            if (e.iUri == 1400)
            {
                try
                {
                    //聊天消息
                    JceInputStream stream = new JceInputStream(e.sMsg.ToArray());
                    MessageNotice reply = new MessageNotice();
                    reply.ReadFrom(stream);

                    PublicMessage msg = new PublicMessage();
                    msg.IsTalk = true;
                    msg.IsGift = false;
                    msg.IsRoomMgrNotice = false;
                    msg.Nick = reply.tUserInfo.sNickName;
                    msg.Uid = reply.tUserInfo.lUid;
                    msg.YYImid = reply.tUserInfo.lImid;

                    string sContent = reply.sContent;
                    //将发言内容拆分成几个
                    if (sContent.Length > 3 && sContent.IndexOf("/{") != -1)
                    {
                        List<StructContent> vContent = new List<StructContent>();
                        SpliteMessage(sContent, ref vContent);
                        // When splitting yields parts, IsContent false tells the view to render
                        // vContent instead of SpeakContent.
                        if (vContent.Count > 0)
                        {
                            msg.IsContent = false;
                            msg.vContent = vContent;
                        }
                    }
                    else
                    {
                        msg.SpeakContent = sContent;
                    }

                    // Matches each decoration prefix by app id. Unknown ids are skipped, and a
                    // later prefix with the same id overwrites an earlier one.
                    foreach (var deco in reply.vDecorationPrefix)
                    {
                        int iAppId = deco.iAppId;

                        switch (iAppId)
                        {
                            case 10400:
                                {
                                    //粉丝牌
                                    BadgeInfo fansInfo = new BadgeInfo();
                                    // Payloads of 10 or fewer elements are not parsed. A failed
                                    // read leaves the flag false, so no badge is shown.
                                    if (deco.vData.Count > 10 && Wup.WupHelper.ReadJceStruct(fansInfo, deco.vData))
                                    {
                                        msg.Fans = fansInfo;
                                        msg.IsHasFans = true;
                                    }
                                }
                                break;
                            case 10300:
                                {
                                    //守护 
                                    GuardInfo gInfo = new GuardInfo();
                                    if (deco.vData.Count > 10 && Wup.WupHelper.ReadJceStruct(gInfo, deco.vData))
                                    {
                                        msg.Guard = gInfo;
                                        msg.IsHasGuard = true;
                                    }
                                }
                                break;
                            case 10200:
                                {
                                    //贵族
                                    NobleBase gInfo = new NobleBase();
                                    if (deco.vData.Count > 10 && Wup.WupHelper.ReadJceStruct(gInfo, deco.vData))
                                    {
                                        msg.Noble = gInfo;
                                        msg.IsHasNoble = true;
                                    }
                                }
                                break;
                            case 10100:
                                {
                                    //房管
                                    GetUserTypeRsp mgr = new GetUserTypeRsp();
                                    if (deco.vData.Count > 10 && Wup.WupHelper.ReadJceStruct(mgr, deco.vData))
                                    {
                                        // The room manager type is stored without a flag and stays
                                        // 0 when no such prefix is present.
                                        msg.RoomMgrType = mgr.iType;
                                    }
                                }
                                break;
                        }
                    }
                 

                    // The message is fully built before being queued, and the add goes through the
                    // dispatcher because the collection is bound to the chat list.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PublicMsg.Add(msg);
                    });
                 
                    
                }
                catch { }
              
            }
            else if (e.iUri == 6501)
            {
                try
                {
                    //礼物消息
                    JceInputStream stream = new JceInputStream(e.sMsg.ToArray());
                    SendItemSubBroadcastPacket reply = new SendItemSubBroadcastPacket();
                    reply.ReadFrom(stream);

                    PublicMessage msg = new PublicMessage();
                    msg.IsTalk = false;
                    msg.IsGift = true;
                    msg.Nick = reply.sSenderNick;
                    // Gift entries carry the item type and count but no Imid or speech text.
                    msg.PropId = reply.iItemType;
                    msg.PropCount = reply.iItemCount;
                    msg.Uid = reply.lSenderUid;
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PublicMsg.Add(msg);
                    });

                    // Banner playback also needs a non-negative colour effect type and a loaded
                    // banner control; the chat line is added either way.
                    if (reply.iColorEffectType >= 0 && _flyoutCtrl != null)
                    {
                        InsertBanner(reply);
                    }
                }
                catch
                { }
            }
            else if (e.iUri == 6110)
            {
                try
                {
                    JceInputStream stream = new JceInputStream(e.sMsg.ToArray());
                    VipEnterBanner reply = new VipEnterBanner();
                    reply.ReadFrom(stream);
                    // Only noble users with a mount (iNoblePet above 0) get an entry; all other
                    // entrances are dropped.
                    if (reply.tNobleInfo != null && reply.tNobleInfo.iNoblePet > 0)
                    {
                        PublicMessage msg = new PublicMessage();
                        msg.IsNobleEnter = true;
                        msg.Pet = reply.tNobleInfo.iNoblePet;
                        msg.Nick = reply.sNickName;
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            PublicMsg.Add(msg);

                        });
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Apart from the push handler, so that the handler names no WPF type (the tests run it under Mono).
        /// </summary>
        private void InsertBanner(SendItemSubBroadcastPacket reply)
        {
            // Passes the packet's effect, item, count, sender nick, sender uid and group straight
            // to the banner; InsertAnim takes the uid as uint.
            FlyoutCtrl.InsertAnim(reply.iColorEffectType, reply.iItemType, reply.iItemCount, reply.sSenderNick, (uint)reply.lSenderUid, reply.iItemGroup);
        }

        /// <summary>
        /// 拆分内容
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="vMessage"></param>
        private void SpliteMessage(string msg, ref List<StructContent> vMessage)
        {
            try
            {
                int iFind = -1;
                // Each pass cuts off the text before the next "/{" and the emoji code that starts
                // there. The code is always at least the two marker characters, so the string
                // shrinks on every pass and the loop ends.
                while ((iFind = msg.IndexOf("/{")) != -1)
                {
                    string emoji = "";

                    // A marker at position 0 adds no empty text part.
                    if (iFind != 0)
                    {
                        StructContent content = new StructContent();
                        content.IsText = true;
                        content.sContent = msg.Substring(0, iFind);
                        vMessage.Add(content);
                    }

                    //emoji表情
                    if (iFind + 5 <= msg.Length)
                    {
                        // The fifth character decides the code length: if it is o, n, i or l the
                        // code spans 5 characters, otherwise 4. For example, "ab/{xyo!" yields
                        // "ab", "/{xyo" and "!", while "ab/{xyz!" yields "ab", "/{xy" and "z!".
                        char word = msg.ElementAt(iFind + 4);
                        if (word == 'o' || word == 'n' || word == 'i' || word == 'l')
                        {
                            emoji = msg.Substring(iFind, 5);
                        }
                        else
                        {
                            emoji = msg.Substring(iFind, 4);
                        }
                    }
                    else if (iFind + 4 <= msg.Length)
                    {
                        // Near the end of the string the code is cut to what remains: 4 characters
                        // if they exist, otherwise everything from the marker on.
                        emoji = msg.Substring(iFind, 4);
                    }
                    else
                    {
                        emoji = msg.Substring(iFind, msg.Length - iFind);
                    }

                    if (emoji.Length > 0)
                    {
                        StructContent content = new StructContent();
                        content.IsText = false;
                        content.sEmoji = emoji;
                        vMessage.Add(content);

                        // When the emoji reaches the end of the string, nothing is left to scan,
                        // so the remainder is emptied and the loop stops.
                        if (iFind + emoji.Length >= msg.Length)
                        {
                            msg = "";
                            break;
                        }
                        else
                        {
                            msg = msg.Substring(iFind + emoji.Length);
                        }
                    }
                }

                // Any text after the last emoji becomes a final text part.
                if (msg.Length > 0)
                {
                    StructContent content = new StructContent();
                    content.IsText = true;
                    content.sContent = msg;
                    vMessage.Add(content);
                }

            }
            catch { }

        }

        #endregion

        /// <summary>
        /// 发送公聊消息
        /// </summary>
        /// <param name="sContent"></param>
        /// <returns></returns>
        public async Task<bool> SendPublicMessage(string sContent)
        {
            try
            {
                SendMessageReq req = new SendMessageReq();
                // The request is routed with PresenterNet's user id, tid and sid, not with
                // AnchorViewModel's own lTid and lSid that the live events use.
                req.tUserId = AnchorViewModel.Instance().PresenterNet.UserId;
                req.lTid = AnchorViewModel.Instance().PresenterNet.lTid;
                req.lSid = AnchorViewModel.Instance().PresenterNet.lSid;
                req.sContent = sContent;
                req.iShowMode = 0;
                // Returns true only for a non-null reply. A null reply or any exception gives
                // false, and the callers then keep the typed text.
                SendMessageRsp ret = await AnchorViewModel.Instance().PresenterNet.WSSendAsync<SendMessageReq, SendMessageRsp>(req, "sendMessage", "liveui");
                if (ret != null)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 通知房管操作消息
        /// </summary>
        /// <param name="content"></param>
        public void InsertRoomManagerNotice(string content)
        {
            try
            {
                PublicMessage message = new PublicMessage();
                message.IsRoomMgrNotice = true;
                message.SpeakContent = content;
                // Like InsertSystemMessage, this adds directly to the collection without the
                // dispatcher.
                PublicMsg.Add(message);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
