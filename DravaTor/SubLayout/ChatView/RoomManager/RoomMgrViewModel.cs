/*
 * Tracks whether the logged-in viewer is a moderator, muted or blacklisted in the current live
 * room, and keeps the room's moderator list. A live-start event picks the connection and presenter
 * uid, then fetches the viewer's role and the list if logged in. A login while watching does the
 * same fetch, and live end or logout reset everything to a common role. Role-change pushes from
 * the active connection update the role, restart the mute countdown and refresh the list, and the
 * timer lifts a timed mute when it fires. Callers query IsRoomManager, IsUserCanSpeak and
 * IsUserInAuditorList, or send moderation and mute requests through the same connection.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using VelraNor;
using ZenterixModuleBase;
using AlbeRen;
using System;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Wup.Jce;

namespace DravaTor.SubLayout.ChatView.RoomManager
{
    /// <summary>
    /// Holds the current viewer's moderation role, mute state and the room's moderator list. It is
    /// updated from live-room events, login events and server pushes.
    /// One class for both rooms: the audience client's (a module of its host, which gives it the client
    /// connection and sends the room's start and end) and the presenter's own channel (LiveEvent(type)).
    /// </summary>
    public class RoomMgrViewModel : ViewModelBase, IModuleInterface
    {
        /// <summary>
        /// Lazily created single instance; the constructor is private, so every caller shares this
        /// state.
        /// </summary>
        public static RoomMgrViewModel _instance = null;
        /// <summary>
        /// The first call creates the instance, which also subscribes to login events; later calls
        /// return the same object.
        /// </summary>
        public static RoomMgrViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new RoomMgrViewModel();
            }
            return _instance;
        }

        /// <summary>
        /// Set raises PropertyChanged only when a different reference is assigned, so a new
        /// response from ReqGetAuditorListAsync notifies bindings but the in-place Clear calls
        /// elsewhere do not.
        /// </summary>
        public GetAuditorListRsp AuditorList
        {
            get { return _auditorList; }
            set { Set("AuditorList", ref _auditorList, value); }
        }

        /// <summary>
        /// Starts as an empty response, so readers get a non-null object before any fetch;
        /// vAuditorItem is still checked for null before each use.
        /// </summary>
        private GetAuditorListRsp _auditorList = new GetAuditorListRsp();
        /// <summary>
        /// True between a live start and a live end; it gates the fetch after login and the role
        /// checks.
        /// </summary>
        private bool IsWatching = false;
        /// <summary>
        /// Seeded from the login server in the constructor, then kept in step by the login and
        /// logout handlers.
        /// </summary>
        private bool IsLogined = false;

        /// <summary>
        /// Set from the server; when the switch is on, IsUserCanSpeak shows the server's tip
        /// instead of its fixed text.
        /// </summary>
        private bool SendMsgSwitch = false;
        private string SendMsgTip = "";
        /// <summary>
        /// Mute length in seconds; zero or negative server values become 0, and only a positive
        /// value arms the timer.
        /// </summary>
        private int SendMsgForbidTime = 0;
        /// <summary>
        /// Reset to EAUT_COMMON on live end and logout; only notices addressed to this user and
        /// sub-channel change it otherwise.
        /// </summary>
        public EAuditorUserType UserRole = EAuditorUserType.EAUT_COMMON;
        /// <summary>
        /// Used as a one-shot countdown: the Elapsed handler stops it before lifting the mute.
        /// </summary>
        private Timer ForbidSpeakTimer = new Timer();

        /// <summary>
        /// The audience client's connection (Initialize), the presenter's (taken at its channel's start, so that the
        /// audience client never makes the presenter's view model), the room's presenter, and whether the room is
        /// the presenter's own.
        /// </summary>
        private NetService _clientNet;
        /// <summary>
        /// Fetched and subscribed only on the first LetSee, then kept for later live sessions.
        /// </summary>
        private NetService _presenterNet;
        private long _presenterUid;
        /// <summary>
        /// Chooses which connection Net returns; set by whichever LiveEvent overload last started a
        /// live.
        /// </summary>
        private bool _anchor;

        /// <summary>
        /// Every request and the push filter go through this, so both connections can stay
        /// subscribed while only the active room's pushes count. Example: with _anchor true, a push
        /// raised by _clientNet fails the sender check and is dropped.
        /// </summary>
        private NetService Net => _anchor ? _presenterNet : _clientNet;

        private long PresenterUid => _presenterUid;

        /// <summary>A role-change tip for the audience room's chat (the presenter's goes to its own chat).</summary>
        public event EventHandler<string> EventRoomMgrNotice;

        /// <summary>
        /// Any exception here is swallowed; if it comes before the last assignment, IsLogined stays
        /// false.
        /// </summary>
        private RoomMgrViewModel()
        {
            try
            {
                LoginServer.Server.EventLoginSuccess += CenterUtility_EventLoginSucceed;
                LoginServer.Server.EventLoginOut += CenterUtility_EventLoginOut;
                ForbidSpeakTimer.Elapsed += ForbidSpeakTimer_Elapsed;

                IsLogined = LoginServer.Server.bLoginSucceed;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the audience connection and listens for its pushes; the handler ignores them
        /// whenever the presenter's room is active.
        /// </summary>
        public void Initialize(NetService net)
        {
            _clientNet = net;
            net.EventWSMsgPush += ClientNet_EventWSMsgPush;
        }

        /// <summary>
        /// The audience room: its start loads the role and the list (as StartLiving did), LiveEnd and
        /// EndLiving reset the state.
        /// </summary>
        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            // Either start event switches to audience mode before loading, so Net resolves to
            // _clientNet during the fetch.
            if (EventType == ZenterixLiveEventType.ZenterixLiveEvent_PresenterPlayStart || EventType == ZenterixLiveEventType.StartLiving)
            {
                _anchor = false;
                _presenterUid = presenterUid;
                HandleStartLivingEvent();
            }
            else if (!_anchor && (EventType == ZenterixLiveEventType.LiveEnd || EventType == ZenterixLiveEventType.EndLiving))
            {
                // The _anchor check keeps an audience end event from clearing state while the
                // presenter's own room is active.
                HandleEndLivingEvent();
            }
        }

        /// <summary>The presenter's own channel: LetSee when its live starts, Closed when it ends.</summary>
        public void LiveEvent(ZenterixLiveEventType EventType)
        {
            if (EventType == ZenterixLiveEventType.LetSee)
            {
                // Only the first LetSee takes the presenter connection and subscribes, so repeated
                // starts add no extra handlers.
                if (_presenterNet == null)
                {
                    _presenterNet = AnchorViewModel.Instance().PresenterNet;
                    _presenterNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
                }
                _presenterUid = AnchorViewModel.Instance().UserId.lUid;
                // Set before the fetch so Net returns the presenter connection for the role and
                // list requests.
                _anchor = true;
                HandleStartLivingEvent();
            }
            else if (_anchor && EventType == ZenterixLiveEventType.Closed)
            {
                HandleEndLivingEvent();
            }
        }

        /// <summary>
        /// Required by IModuleInterface; does nothing here.
        /// </summary>
        public void SetParentWnd(Window ParentWnd)
        {
        }

        /// <summary>
        /// Callers don't wait on this: the role is fetched before the list, and exceptions end
        /// here. If not logged in, only IsWatching is set, and the login handler does the fetch
        /// later.
        /// </summary>
        private async void HandleStartLivingEvent()
        {
            try
            {
                IsWatching = true;

                if (IsLogined)
                {
                    await ReqGetAuditorRoleAsync();
                    await ReqGetAuditorListAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same reset as logout except that IsLogined is kept; the list is cleared in place rather
        /// than replaced.
        /// </summary>
        private void HandleEndLivingEvent()
        {
            try
            {
                IsWatching = false;

                if (ForbidSpeakTimer.Enabled)
                {
                    ForbidSpeakTimer.Stop();
                }
                if ((AuditorList != null) && (AuditorList.vAuditorItem != null))
                {
                    AuditorList.vAuditorItem.Clear();
                }
                SendMsgSwitch = false;
                SendMsgTip = "";
                UserRole = EAuditorUserType.EAUT_COMMON;
                SendMsgForbidTime = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches on the UI dispatcher only when a live is already being watched; otherwise the
        /// next live start does it.
        /// </summary>
        private void CenterUtility_EventLoginSucceed(object sender, object e)
        {
            try
            {
                IsLogined = true;

                if (IsWatching)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        await ReqGetAuditorRoleAsync();
                        await ReqGetAuditorListAsync();
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        private void CenterUtility_EventLoginOut(object sender, object e)
        {
            try
            {
                // Resets role and mute state but leaves IsWatching set, so a later login in the
                // same live fetches again.
                IsLogined = false;

                if (ForbidSpeakTimer.Enabled)
                {
                    ForbidSpeakTimer.Stop();
                }
                if ((AuditorList != null) && (AuditorList.vAuditorItem != null))
                {
                    AuditorList.vAuditorItem.Clear();
                }
                SendMsgSwitch = false;
                SendMsgTip = "";
                UserRole = EAuditorUserType.EAUT_COMMON;
                SendMsgForbidTime = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles pushes from both subscribed connections; decoding happens on the raising thread,
        /// the handling on the UI thread.
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            try
            {
                // Drops null pushes and pushes from the connection of the room that is not active.
                if (e is null || sender != Net)
                {
                    return;
                }

                // Only pushes with this iUri are read, as a Jce-encoded AuditorRoleChangeNotice;
                // all others are ignored.
                if (e.iUri == 10041)
                {
                    JceInputStream inputsData = new JceInputStream(e.sMsg.ToArray());
                    AuditorRoleChangeNotice pack = new AuditorRoleChangeNotice();
                    pack.ReadFrom(inputsData);

                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        await HandleAuditorRoleChangeNotice(pack);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the moderator action for the current presenter. If the logged-in user is the
        /// presenter, the list is fetched again; anyone else only clears the local copy. Returns
        /// null on any exception.
        /// </summary>
        public async Task<AlterAuditorRsp> ReqAlterAuditorAsync(long AuditorUid, EAuditorAction action)
        {
            try
            {
                AlterAuditorReq req = new AlterAuditorReq();
                req.tId = Net.UserId;
                req.lAuditorUid = AuditorUid;
                req.lPresenterUid = PresenterUid;
                req.iAction = (int)action;

                AlterAuditorRsp rsp = await Net.ReqDataAsync<AlterAuditorReq, AlterAuditorRsp>(req, "alterAuditor");
                if (LoginServer.Server.lUid == PresenterUid)
                {
                    await ReqGetAuditorListAsync();
                }
                else
                {
                    if ((AuditorList != null) && (AuditorList.vAuditorItem != null))
                    {
                        AuditorList.vAuditorItem.Clear();
                    }
                }
                return rsp;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Mutes or unmutes ForbidUid in the active connection's sub-channel for the current
        /// presenter; ForbidTime goes to the server unchanged as iMutedTime. Returns null on any
        /// exception.
        /// </summary>
        public async Task<MuteRoomUserRsp> ReqMuteRoomUserAsync(long ForbidUid, string Speak, int ForbidTime, EMutedAction action, int ReasonType, string Reason)
        {
            try
            {
                MuteRoomUserReq req = new MuteRoomUserReq();
                req.tId = Net.UserId;
                req.lUid = ForbidUid;
                req.sText = Speak;
                req.lPresenterUid = PresenterUid;
                req.lSubcid = Net.lSid;
                req.iMutedTime = ForbidTime;
                req.iMutedAction = (int)action;
                req.iReasonType = ReasonType;
                req.sReason = Reason;

                MuteRoomUserRsp rsp = await Net.ReqDataAsync<MuteRoomUserReq, MuteRoomUserRsp>(req, "muteRoomUser");
                return rsp;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// The extra true argument is passed through to ReqDataAsync; a null response keeps the
        /// previous list.
        /// </summary>
        private async Task ReqGetAuditorListAsync()
        {
            try
            {
                GetAuditorListReq req = new GetAuditorListReq();
                req.tId = Net.UserId;
                req.lPresenterUid = PresenterUid;

                GetAuditorListRsp rsp = await Net.ReqDataAsync<GetAuditorListReq, GetAuditorListRsp>(req, "getAuditorList", true);
                if (rsp != null)
                {
                    AuditorList = rsp;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The role comes back as an AuditorEnterLiveNotice and goes through the same handler a
        /// notice would.
        /// </summary>
        private async Task ReqGetAuditorRoleAsync()
        {
            try
            {
                GetAuditorRoleReq req = new GetAuditorRoleReq() 
                {
                    tId = Net.UserId,
                    lPresenterUid = PresenterUid,
                    lTid = Net.lTid,
                    lSubcid = Net.lSid
                };

                AuditorEnterLiveNotice rsp = await Net.ReqDataAsync<GetAuditorRoleReq, AuditorEnterLiveNotice>(req, "getAuditorRole", true);
                HandleAuditorEnterLiveNotice(rsp);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the notice only if it names the logged-in user in the active connection's
        /// sub-channel; any other notice is ignored.
        /// </summary>
        private void HandleAuditorEnterLiveNotice(AuditorEnterLiveNotice Notice)
        {
            try
            {
                if (Notice is null)
                {
                    return;
                }

                if ((Notice.lUid == LoginServer.Server.lUid) && (Notice.lSubcid == Net.lSid))
                {
                    SendMsgSwitch = Notice.bSendMessagePopUp;
                    SendMsgTip = Notice.sSendMessageTips;
                    UserRole = (EAuditorUserType)Notice.iUserType;
                    SendMsgForbidTime = Notice.iSendMessagePopUpAmtTime > 0 ? Notice.iSendMessagePopUpAmtTime : 0;

                    // Any running countdown is stopped first, so a new notice replaces the old
                    // mute length rather than adding to it.
                    if (ForbidSpeakTimer.Enabled)
                    {
                        ForbidSpeakTimer.Stop();
                    }

                    if ((UserRole == EAuditorUserType.EAUT_MUTE) && (SendMsgForbidTime > 0))
                    {
                        // Seconds to milliseconds: 300 gives an interval of 300000 ms, after which
                        // the Elapsed handler lifts the mute.
                        ForbidSpeakTimer.Interval = (SendMsgForbidTime * 1000);
                        ForbidSpeakTimer.Start();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops the timer so it fires once, and only lifts a mute; if the role has since changed
        /// to something else, it is left alone.
        /// </summary>
        private void ForbidSpeakTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ForbidSpeakTimer.Stop();
                if (UserRole == EAuditorUserType.EAUT_MUTE)
                {
                    UserRole = EAuditorUserType.EAUT_COMMON;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same own-user test as the enter notice, but the popup tip and list refresh
        /// happen for every notice, whoever it names.
        /// </summary>
        private async Task HandleAuditorRoleChangeNotice(AuditorRoleChangeNotice ChangeNotice)
        {
            try
            {
                if (ChangeNotice is null)
                {
                    return;
                }

                if ((ChangeNotice.lUid == LoginServer.Server.lUid) && (ChangeNotice.lSubcid == Net.lSid))
                {
                    UserRole = (EAuditorUserType)ChangeNotice.iNewUserType;
                    SendMsgSwitch = ChangeNotice.bSendMessagePopUp;
                    SendMsgTip = ChangeNotice.sSendMessageTips;
                    SendMsgForbidTime = ChangeNotice.iSendMessagePopUpAmtTime > 0 ? ChangeNotice.iSendMessagePopUpAmtTime : 0;

                    if (ForbidSpeakTimer.Enabled)
                    {
                        ForbidSpeakTimer.Stop();
                    }

                    if ((UserRole == EAuditorUserType.EAUT_MUTE) && (SendMsgForbidTime > 0))
                    {
                        ForbidSpeakTimer.Interval = (SendMsgForbidTime * 1000);
                        ForbidSpeakTimer.Start();
                    }
                }

                // The tip goes straight into the presenter's chat, or to EventRoomMgrNotice
                // subscribers in the audience room.
                if (ChangeNotice.bPopUp)
                {
                    if (_anchor)
                    {
                        ChatViewModel.Instance().InsertRoomManagerNotice(ChangeNotice.sSystemTips);
                    }
                    else
                    {
                        EventRoomMgrNotice?.Invoke(this, ChangeNotice.sSystemTips);
                    }
                }

                // The list is fetched again after every role-change push, not only after those
                // naming this user.
                await ReqGetAuditorListAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True only while logged in and watching, and only for admins, super admins or the room's
        /// presenter.
        /// </summary>
        public bool IsRoomManager()
        {
            try
            {
                if ((!LoginServer.Server.bLoginSucceed) || (IsWatching == false))
                {
                    return false;
                }
                else
                {
                    if ((UserRole == EAuditorUserType.EAUT_ADMIN) || (UserRole == EAuditorUserType.EAUT_SUPER) || (LoginServer.Server.lUid == PresenterUid))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Linear search of the last fetched list; returns false when the list is missing or empty,
        /// including after live end or logout cleared it.
        /// </summary>
        public bool IsUserInAuditorList(long uid)
        {
            try
            {
                if ((AuditorList == null) || (AuditorList.vAuditorItem == null) || (AuditorList.vAuditorItem.Count == 0))
                {
                    return false;
                }

                foreach (AuditorItem item in AuditorList.vAuditorItem)
                {
                    if (item.lUid == uid)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Returns true when not logged in or not watching, so only a muted or blacklisted role
        /// blocks speech. A blocked attempt sends a string through the MvvmLight messenger with the
        /// EAuditorUserType type as token: the server's tip when SendMsgSwitch is on, otherwise a
        /// fixed text.
        /// </summary>
        public bool IsUserCanSpeak()
        {
            try
            {
                if ((!LoginServer.Server.bLoginSucceed) || (IsWatching == false))
                {
                    return true;
                }
                else
                {
                    if ((UserRole == EAuditorUserType.EAUT_MUTE) || (UserRole == EAuditorUserType.EAUT_BLACKLIST))
                    {
                        if (SendMsgSwitch)
                        {
                            Messenger.Default.Send<string>(SendMsgTip, typeof(EAuditorUserType));
                        }
                        else
                        {
                            Messenger.Default.Send<string>("你已被禁止发言!", typeof(EAuditorUserType));
                        }
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            // An exception falls through to allowing speech.
            return true;
        }
    }
}
