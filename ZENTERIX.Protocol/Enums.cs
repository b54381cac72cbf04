namespace ZENTERIX
{
    // The code names some slots twice (the older and newer clients, the audience room and the presenter); such names share one value.

    /// <summary>
    /// UserEventReq.eOp.
    /// </summary>
    public enum eUserOperation
    {
        EOpEnterChannel = 1,
        USER_OP_INTO = EOpEnterChannel,
        EOpLeaveChannel = 2,
        USER_OP_OUTO = EOpLeaveChannel,
    }

    /// <summary>
    /// UserEventReq.eSource; the code also writes the literal 1 for the web client.
    /// </summary>
    public enum eSourceType
    {
        ESourceWeb = 1,
    }

    /// <summary>
    /// AlterAuditorReq.iAction.
    /// </summary>
    public enum EAuditorAction
    {
        EOnAddAuditor = 1,
        E_AUDITOR_ACTION_ADD = EOnAddAuditor,
        EOnDelAuditor = 2,
        E_AUDITOR_ACTION_DELETE = EOnDelAuditor,
    }

    /// <summary>
    /// AuditorEnterLiveNotice.iUserType / AuditorRoleChangeNotice.iNewUserType.
    /// </summary>
    public enum EAuditorUserType
    {
        EAUT_COMMON = 0,
        EAUT_ADMIN = 1,
        EAUT_SUPER = 2,
        // The role that may also block by IP (DaldeVio's E_AUDITOR_ADMIN, DravaTor's EOnSuperAuditor).
        E_AUDITOR_ADMIN = EAUT_SUPER,
        EOnSuperAuditor = EAUT_SUPER,
        EAUT_MUTE = 3,
        EAUT_BLACKLIST = 4,
    }

    /// <summary>
    /// MuteRoomUserReq.iMutedAction.
    /// </summary>
    public enum EMutedAction
    {
        EOnMutedUid = 1,
        MUTED_ADD = EOnMutedUid,
        EOnAddBlackUid = 2,
        BLACKLIST_ADD = EOnAddBlackUid,
        EOnAddBlackIp = 3,
        BLOCK_ADD = EOnAddBlackIp,
    }

    public enum EBetType
    {
        EBetType_Bad = 1,
    }

    /// <summary>
    /// BeginLiveReq.iSourceType.
    /// </summary>
    public enum ELiveSourceType
    {
        ELiveSourceType_ZENTERIXOwnClient = 0,
    }

    /// <summary>
    /// Codec of the pushed stream (no value is named in the code).
    /// </summary>
    public enum ECodecType
    {
    }

    /// <summary>
    /// BeginLiveReq.lLiveCompatibleFlag (no value is named in the code).
    /// </summary>
    public enum ELiveCompatibleFlag
    {
    }

    /// <summary>
    /// WebSocketCommand.iCmdType; NetService sends a WUP request as the literal 3.
    /// </summary>
    public enum EWebSocketCommandType
    {
        EWSCmd_RegisterReq = 1,
        EWSCmd_RegisterRsp = 2,
        EWSCmd_WupReq = 3,
        EWSCmd_WupRsp = 4,
        EWSCmd_HeartBeatReq = 5,
        EWSCmd_PushMessage = 6,
        EWSCmd_WSPushMessage = EWSCmd_PushMessage,
        EWSCmd_DeRegisterReq = 7,
        EWSCmd_VerifyZenterixTokenReq = 8,
        EWSCmd_VerifyZenterixTokenRsp = 9,
    }

    /// <summary>
    /// WSDeRegisterReq.iDeRegisterType; NetService sends the literal 2.
    /// </summary>
    public enum EWSDeRegisterType
    {
        EWSDeRegisterType_Channel = 2,
    }

    /// <summary>
    /// UserId.iTokenType; the code also writes the literal 1 for this token.
    /// </summary>
    public enum APP_LOGIN_TOKEN_TYPE
    {
        ZENTERIX_MOBILE = 1,
    }
}
