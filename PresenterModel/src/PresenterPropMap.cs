using PresenterModel;
using PresenterModel.LocalProtocol;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace PresenterModel
{
    /// <summary>
    /// Values are implicit and follow declaration order, so inserting or reordering members shifts
    /// every later number; add new codes at the end.
    /// </summary>
    enum ERROR_CODE
    {
        /// <summary>
        /// 获取子业务ID失败
        /// </summary>
        GET_CHANNEL_ID_FAIL,
        /// <summary>
        /// 正在直播中
        /// </summary>
        IS_LIVING_EXIST,
        /// <summary>
        /// 权限不足
        /// </summary>
        NOT_PresenterAuth,
        /// <summary>
        /// 初始化导播进程失败
        /// </summary>
        INIT_PRESENT_PROCESS_FAIL,
        /// <summary>
        /// 不能获取TICKET
        /// </summary>
        CAN_NOT_GetLiving_Ticket,
        /// <summary>
        /// 开播失败
        /// </summary>
        REQ_BEGIN_LIVE_FAIL,
        /// <summary>
        /// 无效的推流地址
        /// </summary>
        INVALID_PUSH_PATH,
        /// <summary>
        /// 发送推流地址失败
        /// </summary>
        SEND_PUSH_PATH_FAIL,
        /// <summary>
        /// 导播进程无效
        /// </summary>
        PRESENT_PREOCESS_INVLAID,
        /// <summary>
        /// 需要已经选择要分享的显示器才能开始直播
        /// </summary>
        NEED_SELECT_MONITOR,
        /// <summary>
        /// 需要选择进程
        /// </summary>
        NEED_SELECT_PROCESS,
        /// <summary>
        /// 导播助手异常退出
        /// </summary>
        PRESENT_PROCESS_EXIT,
        /// <summary>
        /// 停止推流通知
        /// </summary>
        STOP_LIVE_NOTICE,
        /// <summary>
        /// 获取游戏名称失败
        /// </summary>
        FAIL_TO_GET_GANME_NAME_INFO,
        
    }
    /// <summary>
    /// How the broadcast is made (BeginLiveReq.iPresentType); only the external RTMP push is named.
    /// </summary>
    public enum LiveMode
    {
        kExtenalRTMP,
    }
    /// <summary>
    /// 启动导播助手的方式
    /// </summary>
    public enum START_IPC_TYPE
    {
        /// <summary>
        /// 后台启动
        /// </summary>
        BACK_TYPE,
        /// <summary>
        /// 用户主动启动
        /// </summary>
        HUMAN_TYPE
    }
}
