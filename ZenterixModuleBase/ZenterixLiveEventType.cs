namespace ZenterixModuleBase
{
    /// <summary>
    /// The events the program sends to its pages and modules (CenterUtility.MsgTo, Messenger token
    /// typeof(ZenterixLiveEventType)). Where the sender and the receivers name one event differently,
    /// the names share one value.
    /// </summary>
    public enum ZenterixLiveEventType
    {
        None = 0,

        // A presenter's stream starts playing in the room.
        ZenterixLiveEvent_PresenterPlayStart,
        Play = ZenterixLiveEvent_PresenterPlayStart,
        EventLivingStarting = ZenterixLiveEvent_PresenterPlayStart,
        RoomOpen = ZenterixLiveEvent_PresenterPlayStart,
        LiveStart = ZenterixLiveEvent_PresenterPlayStart,
        OpenChannel = ZenterixLiveEvent_PresenterPlayStart,
        // The audience room's chat (a new stream: chat reset, VIP list) and its chat/VIP tabs.
        LiveStreamStart = ZenterixLiveEvent_PresenterPlayStart,
        LVET_LIVESHOW_START = ZenterixLiveEvent_PresenterPlayStart,

        // The presenter's stream ends.
        ZenterixLiveEvent_PresenterPlayEnd,
        PlayStop = ZenterixLiveEvent_PresenterPlayEnd,
        EventLivingEnd = ZenterixLiveEvent_PresenterPlayEnd,
        LiveEnd = ZenterixLiveEvent_PresenterPlayEnd,
        LVET_LIVESHOW_END = ZenterixLiveEvent_PresenterPlayEnd,

        // The title bar minimises the program.
        NOTIFY_Min,
        ON_APP_MIN = NOTIFY_Min,

        // The title bar's refresh.
        NOTIFY_Reflesh,
        pullRefresh = NOTIFY_Reflesh,
        REFRESH_SUBSCRIBE = NOTIFY_Reflesh,
        UpdateHomePage = NOTIFY_Reflesh,

        // The room is left (its page closes).
        ZenterixLiveEvent_PlayLeave,
        EventClear = ZenterixLiveEvent_PlayLeave,
        ChangeChannelStarting = ZenterixLiveEvent_PlayLeave,
        RoomClose = ZenterixLiveEvent_PlayLeave,
        ExitLiveRoom = ZenterixLiveEvent_PlayLeave,
        LIVE_ROOM_CLOSED_SHOW_REPORT = ZenterixLiveEvent_PlayLeave,
        // The audience page's presence: the room left (heartbeat 0, deregister).
        LEAVE_ROOM_SUCCEED = ZenterixLiveEvent_PlayLeave,

        // The audience room page has loaded a room (its info panel and chat list start).
        ENTER_ROOM_SCENE_LOADED,
        EnterLiveRoom = ENTER_ROOM_SCENE_LOADED,
        // The audience page's presence (heartbeat, channel-enter event) and the VIP panel's ranks.
        ENTER_ROOM_SUCCEED = ENTER_ROOM_SCENE_LOADED,
        考虑本撸Livetime = ENTER_ROOM_SCENE_LOADED,
        获取LivetimeSuccUI = ENTER_ROOM_SCENE_LOADED,

        // The video controls.
        LIVE_SUSPEND,
        PauseVideo = LIVE_SUSPEND,
        LIVE_PLAY,
        PlayVideo = LIVE_PLAY,
        LIVE_VOLUME,
        ChangeVolume = LIVE_VOLUME,
        // The refresh stops the video (the room then plays its stream again).
        LIVE_FRESH,
        StopVideo = LIVE_FRESH,

        ZenterixLiveEvent_VideoPlayError,
        ZenterixLiveEvent_RestartChangeEncodeType,
        ZenterixLiveEvent_AvFrameDie,
        ZenterixLiveEvent_StreamSettingChanged,
        ZenterixLiveEvent_VideoBulletMsgSub,
        PresenterChange,
        LoadingStart,
        ENTER_ROOM_REFRESH_ALL,
        HideCoverToMain,
        ON_APP_RESTORE,
        ChangeLine,
        LVET_PRESENT_END,
        HoverLive,
        LiveUINotify,
        StartPlay,
        StartLiving,
        EndLiving,
        Room_CallBak_Cmd_Stop_Recv_Message,
        Room_CallBak_Cmd_Clear_Message,
        Room_CallBak_Cmd_Wait_Clear_Message,
        跨线暂停,
        LetSee,
        Closed,
        RefreshButtonClick,
        LeaveLiveRoom,
        BackLiveRoom,
        LeaveChannel,
        FinishLive,
        ThreeScreen,
        HLET_PLAYSUC,
        HLET_PLAYFAIL,
        HLET_RELOADSUBSCRIBE,
        TyrantLogout,
        StreamInfoChanged,
        EnterTopMicState,
        CloseTopMicState,
    }
}
