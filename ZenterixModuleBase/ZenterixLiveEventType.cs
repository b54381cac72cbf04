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

        // The presenter's stream ends.
        ZenterixLiveEvent_PresenterPlayEnd,
        PlayStop = ZenterixLiveEvent_PresenterPlayEnd,
        EventLivingEnd = ZenterixLiveEvent_PresenterPlayEnd,
        LiveEnd = ZenterixLiveEvent_PresenterPlayEnd,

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

        // The video controls.
        LIVE_SUSPEND,
        PauseVideo = LIVE_SUSPEND,
        LIVE_PLAY,
        PlayVideo = LIVE_PLAY,
        LIVE_VOLUME,
        ChangeVolume = LIVE_VOLUME,

        ZenterixLiveEvent_VideoPlayError,
        ZenterixLiveEvent_RestartChangeEncodeType,
        ZenterixLiveEvent_AvFrameDie,
        ZenterixLiveEvent_StreamSettingChanged,
        ZenterixLiveEvent_VideoBulletMsgSub,
        PresenterChange,
        LoadingStart,
        ENTER_ROOM_SUCCEED,
        LEAVE_ROOM_SUCCEED,
        ENTER_ROOM_SCENE_LOADED,
        ENTER_ROOM_REFRESH_ALL,
        LIVE_ROOM_CLOSED_SHOW_REPORT,
        HideCoverToMain,
        ON_APP_RESTORE,
        ChangeLine,
        LIVE_FRESH,
        LVET_LIVESHOW_START,
        LVET_LIVESHOW_END,
        LVET_PRESENT_END,
        LiveStreamStart,
        HoverLive,
        LiveUINotify,
        StartPlay,
        StartLiving,
        EndLiving,
        Room_CallBak_Cmd_Stop_Recv_Message,
        Room_CallBak_Cmd_Clear_Message,
        Room_CallBak_Cmd_Wait_Clear_Message,
        考虑本撸Livetime,
        获取LivetimeSuccUI,
        跨线暂停,
        LetSee,
        Closed,
        StopVideo,
        RefreshButtonClick,
        EnterLiveRoom,
        ExitLiveRoom,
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
