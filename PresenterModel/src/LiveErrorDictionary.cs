/*
 * Maps ERROR_CODE values to user-facing Chinese messages and shows them through LibMessageBox on
 * the WPF UI thread. Callers go through the shared Instance. NoticeMsg moves the call onto
 * Application.Current's dispatcher, where NoticeMsgDeletate builds the text and returns the bool
 * from the message box. The text is the code's message, the caller's text, or both. Codes without
 * a case fall back to a general message asking the user to contact support.
 */
using System.Windows;
using ZalroVik;

namespace PresenterModel
{
    /// <summary>
    /// 错误字典结构
    /// </summary>
    internal class LiveErrorDictionary
    {
        /// <summary>
        /// Created once, when the type is first used. NoticeMsg always dispatches to this instance,
        /// whichever instance it is called on.
        /// </summary>
        private static LiveErrorDictionary instance = new LiveErrorDictionary();

        /// <summary>
        /// 获取单例
        /// </summary>
        public static LiveErrorDictionary Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 根据主播端EXW_ERROR_CODE 返回对应的描述
        /// </summary>
        public string GetCodeErrorMsg(ERROR_CODE code)
        {
            // This is the fallback for any code not matched below, so the result is never empty.
            string ret = "未能正常开播，请与客服联系";
            switch (code)
            {
                case ERROR_CODE.GET_CHANNEL_ID_FAIL:
                    {
                        ret = "获取频道失败，请确定自己是否拥有开播频道。";
                    }
                    break;
                case ERROR_CODE.IS_LIVING_EXIST:
                    {
                        ret = "当前频道正在直播，请先结束当前直播再开播。";
                    }
                    break;
                case ERROR_CODE.NOT_PresenterAuth:
                    {
                        ret = "无当前频道主播权限，请与OW联系。";
                    }
                    break;
                case ERROR_CODE.INIT_PRESENT_PROCESS_FAIL:
                    {
                        ret = "主播端初始化失败，不能开播.";
                    }
                    break;
                case ERROR_CODE.CAN_NOT_GetLiving_Ticket:
                    {
                        ret = "获取开播票据失败，请重试。";
                    }
                    break;
                case ERROR_CODE.REQ_BEGIN_LIVE_FAIL:
                    {
                        ret = "开播请求失败，请重试。";
                    }
                    break;
                case ERROR_CODE.INVALID_PUSH_PATH:
                    {
                        ret = "推流地址无效，请重试";
                    }
                    break;
                case ERROR_CODE.SEND_PUSH_PATH_FAIL:
                    {
                        ret = "主播端异常，开播失败，请重试。";
                    }
                    break;
                case ERROR_CODE.NEED_SELECT_MONITOR:
                    {
                        ret = "请选择需要截屏的屏幕。";
                    }
                    break;
                case ERROR_CODE.NEED_SELECT_PROCESS:
                    {
                        ret = "请选择需要截屏的进程。";
                    } 
                    break;
                case ERROR_CODE.PRESENT_PROCESS_EXIT:
                    {
                        ret = "主播进程异常退出，直播将结束，请重新开播.";
                    }
                    break;
                case ERROR_CODE.PRESENT_PREOCESS_INVLAID:
                    {
                        ret = "主播进程未启动，请重新开播.";
                    }
                    break;
                // This entry is a question rather than an error. A cancel choice appears only if
                // the caller passes bShowCancel as true.
                case ERROR_CODE.STOP_LIVE_NOTICE:
                    {
                        ret = "正在直播中，是否要停止直播？";
                    }
                    break;
                case ERROR_CODE.FAIL_TO_GET_GANME_NAME_INFO:
                    {
                        ret = "拉取不到游戏分类列表，请稍后再试!";
                    }
                    break;                
            }

            return ret;
        }
        /// <summary>
        /// An empty msg gives the code's message alone. A non-empty msg with bExternCodeMsg gives
        /// the code's message, a CRLF, then msg. Otherwise msg replaces the code's message
        /// entirely. For example, REQ_BEGIN_LIVE_FAIL with msg "timeout" and the flag set shows the
        /// retry text with "timeout" on the next line.
        /// </summary>
        public bool  NoticeMsgDeletate(ERROR_CODE code, string msg = "", bool bExternCodeMsg = false, bool bShowCancel = false)
        {
            string showMag ="";
            if (msg.Length == 0)
            {
                showMag = this.GetCodeErrorMsg(code);
            }
            else
            {
                if (bExternCodeMsg)
                {
                    showMag = GetCodeErrorMsg(code) + "\r\n" + msg;
                }
                else
                {
                    showMag = msg;
                }
            }
            
            // The bool from LibMessageBox.Show is this method's result, and NoticeMsg passes it
            // back to its caller.
            return LibMessageBox.Show(showMag, bShowCancel);
        }
        /// <summary>
        /// Can be called from worker threads. Dispatcher.Invoke runs NoticeMsgDeletate on the UI
        /// thread, blocks until it finishes, and unboxes its bool. Any exception, such as
        /// Application.Current being null, is swallowed and returned as false, so false means
        /// either a negative answer or a failure.
        /// </summary>
        public bool NoticeMsg(ERROR_CODE code, string msg = "", bool bExternCodeMsg = false, bool bShowCancel = false)
        {
            try
            {
                // All four values are supplied because the delegate is invoked with an argument
                // array, where parameter defaults are not filled in.
                object[] args = {code,msg,bExternCodeMsg,bShowCancel };
                return (bool)Application.Current.Dispatcher.Invoke(new MessaegDelegate(Instance.NoticeMsgDeletate), System.Windows.Threading.DispatcherPriority.Normal, args);
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Has the same signature as NoticeMsgDeletate, so that method can be handed to
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate bool MessaegDelegate(ERROR_CODE code, string msg = "", bool bExternCodeMsg = false, bool bShowCancel = false);
    }
}
