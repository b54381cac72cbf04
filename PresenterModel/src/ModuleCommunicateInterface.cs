/*
 * Static helpers that encode message structs and send them, or plain string signals, through
 * IPCCommunicate, plus decoding of received bytes and a trace logger. The generic senders all
 * funnel into _SendData. It serializes on a thread-pool task by calling the message type's WriteTo
 * method through reflection, and Module_Msg_Decode reverses this through ReadFrom. Failures come
 * back as false or default(T) rather than as exceptions.
 */
using ZENTERIX;
using IPCCommnunicateNameSpace;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace PresenterModel
{
    //一个模块（如主播或者开始包） 与插件 部分的通信 
    public class ModuleCommunicateInterface
    {
        /// <summary>
        /// 发送数据encode
        /// </summary>
        static async Task<bool> _SendData<T>(IPCTopEvent_Define topEvent, long iMsgId, T msg, bool bIsAsycn = false, bool bSelfMsg = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            return await Task.Run(() =>
            {
                try
                {
                    // Reflection is used because T has no constraint that exposes WriteTo. If T
                    // has no single public WriteTo, the lookup or the call throws, and the catch
                    // turns that into false.
                    Wup.Jce.JceOutputStream jos = new Wup.Jce.JceOutputStream();
                    Type t = typeof(T);
                    // Activator.CreateInstance<T> needs a public parameterless constructor, or it
                    // throws and the send returns false. The new instance is only null-checked and
                    // is then replaced by msg.
                    object obj1 = Activator.CreateInstance<T>();

                    if (obj1 == null||msg == null)
                    {
                        return false;
                    }
                    obj1 = msg;
                    object[] m_args;
                    m_args = new object[] { jos };
                    t.GetMethod("WriteTo").Invoke(obj1, m_args);

                    byte[] data = jos.getMemoryStream().GetBuffer();
                    // Sending goes ahead when the message is marked bSelfMsg or the peer process
                    // handle is valid. Otherwise IPC startup of BACK_TYPE is triggered and this
                    // attempt returns false, leaving any retry to the caller.
                    if (!(bSelfMsg || IPCCommunicate.getIPCCommunicateInstance().ProcessHandleValid()))
                    {
                        PresenterViewModel.Instance().startupIPC(START_IPC_TYPE.BACK_TYPE);
                        return false;
                    }
                    return IPCCommunicate.SendData(topEvent, iMsgId, data, bIsAsycn, bSelfMsg, iTimeOut);
                }
                catch
                {
                    
                }
                return false;
            });
        }

        //发送服务器推送数据 给BACK
        public static async Task<bool> SendServerPushData<T>(SecPackType uri, T msg, bool bIsAsycn = false, bool bSelfMsg = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            // The SecPackType value is cast to int and widened to long to become the message id.
            return await _SendData<T>(IPCTopEvent_Define.IPC_Send_Srv_Push, (int)uri, msg, bIsAsycn, bSelfMsg, iTimeOut);
        }

        //发送多个参数结构体-encode
        public static async Task<bool> SendSendStructData<T>(IPCTopEvent_Define topEvent, long iMsgId, T msg, bool bIsAsycn = false, bool bSelfMsg = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            return await _SendData<T>(topEvent, iMsgId, msg, bIsAsycn, bSelfMsg, iTimeOut);
        }

        // 发送 IPC事件 ，信令-直接发送，需要对方监听处理
        public static async Task<bool> SendDataSignal(IPCTopEvent_Define topEvent, long iMsgId, string msg, bool bIsAsycn = false, bool bSelfMsg = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            // String signals skip encoding and the handle check, going straight to
            // IPCCommunicate.SendData on a pool thread.
            return await Task.Run(() =>
            {
                return IPCCommunicate.SendData(topEvent, iMsgId, msg, bIsAsycn, bSelfMsg, iTimeOut);
            });
        }

        /// 发送多个参数结构体-encode APP-Back
        public static async Task<bool> SendStructData2Back<T>(long iMsgId, T msg, bool bIsAsycn = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            return await _SendData<T>(IPCTopEvent_Define.IPC_SendTo_Back, iMsgId, msg, bIsAsycn, false, iTimeOut);
        }

        /// 发送多个参数结构体-encode APP-Back-Srv Data
        public static async Task<bool> SendServerPushData2Back<T>(long iMsgId, T msg, bool bIsAsycn = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            return await _SendData<T>(IPCTopEvent_Define.IPC_Send_Srv_Push, iMsgId, msg, bIsAsycn, false, iTimeOut);
        }

        /// <summary>
        /// Unlike SendDataSignal, this calls SendData synchronously on the caller's thread. Nothing
        /// is awaited, so the returned task is already complete.
        /// </summary>
        public static async Task<bool> SendDataSignal2Back(long iMsgId, string msg, bool bIsAsycn = false, UInt32 iTimeOut = UInt32.MaxValue)
        {
            return IPCCommunicate.SendData(IPCTopEvent_Define.IPC_SendTo_Back, iMsgId, msg, bIsAsycn, false, iTimeOut);
        }

        /// <summary>
        /// Builds a new T and fills it through its ReadFrom(JceInputStream) method, found by
        /// reflection. Any exception gives default(T), which is null for reference types.
        /// </summary>
        public static T Module_Msg_Decode<T>(byte[] data)
        {
            try
            {
                Wup.Jce.JceInputStream jis = new Wup.Jce.JceInputStream(data);
                Type t = typeof(T);
                object obj1 = Activator.CreateInstance<T>();
                object[] m_args;
                m_args = new object[] { jis };
                t.GetMethod("ReadFrom").Invoke(obj1, m_args);
                return (T)obj1;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Guards the one-time listener setup in LOG.
        /// </summary>
        private static bool bInit = false;
        private static void LOG(string head, string format, params object[] args)
        {
            if (!bInit)
            {
                bInit = true;
                // Removes every existing Trace listener, including the default one, and adds a
                // text writer for app.log relative to the current directory. AutoFlush writes each
                // line out immediately.
                System.Diagnostics.Trace.Listeners.Clear();
                System.Diagnostics.Trace.AutoFlush = true;
                System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener("app.log"));
                // This recursive call writes a separator line. bInit is already true here, so
                // setup does not run again.
                LOG("=================******************************=================\r\n", "");
            }

            // Frame 2 skips LOG and the LOG_ERROR/INFO/WARNING wrapper, so it points at their
            // caller. File name and line number are filled in only when debug symbols exist;
            // otherwise they are null and 0.
            StackTrace stackTrace = new StackTrace(new StackFrame(2, true));
            string time1 = System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.ffff");
            string methodName = stackTrace.GetFrame(0).GetMethod().Name;
            int iLineOffset = stackTrace.GetFrame(0).GetILOffset();
            int iLineNumber = stackTrace.GetFrame(0).GetFileLineNumber();
            string fileName = stackTrace.GetFrame(0).GetFileName();
            // args fill the caller's placeholders only after the header is prepended. For example,
            // LOG_ERROR("code {0}", 5) writes "ZENTERIX [Error]:  <time>=>
            // file:Method(ilOffset:line)  code 5".
            head = head + ":  " + time1 + "=> " + fileName + ":" + methodName + "(" + iLineOffset.ToString() + ":" + iLineNumber.ToString() + ")  " + format;
            System.Diagnostics.Trace.WriteLine(string.Format(head, args));
        }

        public static void LOG_ERROR(string format, params object[] args)
        {
            LOG("ZENTERIX [Error]", format, args);
        }

        public static void LOG_INFO(string format = "", params object[] args)
        {
            LOG("ZENTERIX [Info] ", format, args);
        }

        public static void LOG_WARNING(string format, params object[] args)
        {
            LOG("ZENTERIX [Warning] ", format, args);
        }
    }
}
