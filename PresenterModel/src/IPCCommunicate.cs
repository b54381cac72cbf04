using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using HUYAIPCProtocol;
using PresenterModel.ZenterixIPC;
using Wup.Jce;

namespace IPCCommnunicateNameSpace
{
    /// <summary>
    /// Where a message goes: to the engine (back), or a server push forwarded to it.
    /// </summary>
    public enum IPCTopEvent_Define
    {
        IPC_SendTo_Back,
        IPC_Send_Srv_Push,
    }

    /// <summary>
    /// Numbers of the server pushes forwarded with SendServerPushData (no value is named in the code).
    /// </summary>
    public enum SecPackType
    {
    }

    /// <summary>
    /// PresenterViewModel's pipe to presenterModule.exe: an IPCService that the engine, started
    /// with "&lt;pipe&gt; &lt;ticks&gt;" as PresenterWindow starts it, connects to. Each message is
    /// an IPCCommand {iCmdType = the IPCTopEvent_Define, iSecPackType = the message id, vData}
    /// behind the int32 length prefix.
    /// </summary>
    public class IPCCommunicate
    {
        private static IPCCommunicate _instance;
        private readonly IPCService _ipc = new IPCService();
        private Process _process;

        public static IPCCommunicate getIPCCommunicateInstance()
        {
            return _instance ?? (_instance = new IPCCommunicate());
        }

        public bool ProcessHandleValid()
        {
            try
            {
                return _process != null && !_process.HasExited;
            }
            catch
            {
                return false;
            }
        }

        public bool init(string exePath)
        {
            try
            {
                string ticks = DateTime.Now.Ticks.ToString();
                string pipeName = string.Format("zenterix_{0}_{1}", Process.GetCurrentProcess().Id, ticks);
                _ipc.Init(pipeName);
                _process = Process.Start(exePath, pipeName + " " + ticks);
                return _process != null;
            }
            catch
            {
                return false;
            }
        }

        public static bool SendData(IPCTopEvent_Define topEvent, long iMsgId, string msg, bool bIsAsycn, bool bSelfMsg, UInt32 iTimeOut)
        {
            return SendData(topEvent, iMsgId, Encoding.UTF8.GetBytes(msg ?? ""), bIsAsycn, bSelfMsg, iTimeOut);
        }

        /// <summary>
        /// A synchronous send waits up to iTimeOut ms for the started engine to connect; an
        /// asynchronous one is dropped (false) when it is not connected. bSelfMsg has no use here:
        /// nothing in this process listens for its own messages.
        /// </summary>
        public static bool SendData(IPCTopEvent_Define topEvent, long iMsgId, byte[] msg, bool bIsAsycn, bool bSelfMsg, UInt32 iTimeOut)
        {
            IPCCommunicate self = getIPCCommunicateInstance();
            if (!bIsAsycn)
            {
                SpinWait.SpinUntil(() => self._ipc.IsConnected() || !self.ProcessHandleValid(), (int)Math.Min(iTimeOut, int.MaxValue));
            }
            IPCCommand cmd = new IPCCommand();
            cmd.iCmdType = (int)topEvent;
            cmd.iSecPackType = (int)iMsgId;
            cmd.vData = new List<byte>(msg);
            JceOutputStream os = new JceOutputStream();
            cmd.WriteTo(os);
            byte[] body = os.toByteArray();
            byte[] send = new byte[4 + body.Length];
            BitConverter.GetBytes(send.Length).CopyTo(send, 0);
            body.CopyTo(send, 4);
            return self._ipc.SendData(send);
        }
    }
}
