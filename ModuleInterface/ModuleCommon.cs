namespace ModuleInterface
{
    /// <summary>
    /// 数据包标签分类
    /// </summary>
    public enum PipeProtocolTag
    {
        /// <summary>
        /// Pc调用Ws的tafreq
        /// </summary>
        PipeProtocol_TafReq = 1,
        /// <summary>
        /// Ws返回Pc的tafrsp
        /// </summary>
        PipeProtocol_TafRsp = 2,
        /// <summary>
        /// Ws返回的taf push
        /// </summary>
        PipeProtocol_TafPush = 3,
        /// <summary>
        /// c++调用c#
        /// </summary>
        PipeProtocol_ProcessToCPlus = 4,
        /// <summary>
        /// c#调用c++
        /// </summary>
        PipeProtocol_ProcessToCSharp = 5,
    }

    /// <summary>
    /// ProcessToCPlus
    /// </summary>
    public enum ProcessToCPlusTag
    {
        /// <summary>
        /// The tags from C++ to C# take the range 0x000000 to 0x0fffff, and each entry after a
        /// BEGIN counts up by one from it. Add new tags before END so the existing values do not
        /// shift.
        /// </summary>
        PRESENTER_BEGIN = 0x000000,
        VIWER_WIN_HANDLE,                 //  观众窗体句柄
        LOGIN_TOKEN,                      //  登录token
        USER_INFO,                        //  用户信息
        WINDOW_MESSAGE,                   //  窗体消息
        LOGIN_STATE,

        WEBSOCKET_STATE,
        STOP_LIVE,
        TOKEN,
        PRESENTER_END = 0x0fffff,
    };

    /// <summary>
    /// Protocol tag for c# call c++ function
    /// </summary>
    public enum ProcessToCSharpTag
    {
        /// <summary>
        /// The tags from C# to C++ take 0x100000 to 0x1fffff, so the two tag sets never overlap;
        /// INIT_STATE is 0x100001.
        /// </summary>
        CLIENT_BEGIN = 0x100000,
        INIT_STATE,
        GET_VIWER_WIN_HANDLE,
        GET_LOGIN_TOKEN,
        GET_USER_INFO,
        LIVE_STATE,
        REG_CHANNEL_MSG,
        GET_TOKEN,
        CLIENT_END = 0x1fffff
    };

    /// <summary>
    /// 请求方式
    /// </summary>
    public enum ReqModeTag
    {
        /// <summary>
        /// 使用Http请求
        /// </summary>
        ReqMode_Http,
        /// <summary>
        /// 使用websocket请求
        /// </summary>
        ReqMode_WS,
    };
}
