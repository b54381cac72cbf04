/*
 * Owns the named-pipe channel to the companion process and the process that runs it. initPipe
 * creates the channel with three callbacks. The connect and disconnect callbacks set bConnectState
 * and re-raise ModuleConnect and ModuleDisconnectEvent, and the receive callback re-raises
 * DataEvent. startPresenterModule encodes the start parameters as Jce bytes and then Base64, and
 * passes them to the launched module. Every send goes through _sendData, which refuses to send
 * until the connect callback has fired and the channel exists.
 */
using ModuleInterface;
using NamePipeCommunication;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Wup.Jce;

namespace DravaTor
{
    public class PipeAndProcess
    {
        #region property

        /// <summary>
        /// Created by initPipe and stays null until then; LoginState resets its pipe after a failed
        /// login.
        /// </summary>
        moduleCommunicate moduleCommunicate2;
        //进程模块
        public ProcessModule processModule { get; set; }
        //管道消息
        public String PipeReadName = "ZenterixTestPipeRead";
        public String PipeWriteName = "ZenterixTestPipeWrite";
        public String presenterModulePath = "";

        //启动参数
        StartParam _startParam = new StartParam();
        /// <summary>
        /// Returns the same instance that startPresenterModule serializes, so fields set through it
        /// before launch are what the child receives.
        /// </summary>
        public StartParam ModuleParam { get { return _startParam; } }

        public EventHandler<Object> ModuleDisconnectEvent;
        public EventHandler<Object> DataEvent;
        public EventHandler<Object> ModuleConnect;

        /// <summary>
        /// Set only by the connect and disconnect callbacks; _sendData checks it before any send.
        /// </summary>
        Boolean bConnectState = false;
        #endregion

        #region sonstruct

        public PipeAndProcess()
        {
            LOG.LOGINFO("PipeAndProcess");
        }

        ~PipeAndProcess()
        {
            LOG.LOGINFO("~PipeAndProcess");
            moduleCommunicate2 = null;
            processModule = null;
        }
        #endregion

        #region public
        /// <summary>
        /// Runs on the thread pool so the caller is not blocked by the waits. State 0 (login
        /// failed) is sent with a 1500 ms waitTime; after a further 2 s pause the pipe is reset and
        /// processModule is dropped, so the next startPresenterModule builds a fresh ProcessModule.
        /// Any other state is sent with waitTime 0 and nothing is reset.
        /// </summary>
        public void LoginState(int iSate)
        {
            LOG.LOGINFO("iSate={0} ", iSate);
            Task.Run(() =>
            {
                try
                { 
                    LoginState State = new LoginState();
                    State.state =iSate;

                    int WaitTime = 0;
                    if(iSate == 0)
                    {
                        WaitTime = 1500;
                    }
                    

                    this.sendProcessToCPlus<LoginState>(
                                State, ProcessToCPlusTag.LOGIN_STATE, WaitTime);
                    //登录失败开关被动开播
                    if (State.state == 0)
                    {
                        if (moduleCommunicate2 != null)
                        {
                            Task.Delay(2000).Wait();
                            moduleCommunicate2.resetPipe();
                            processModule = null;
                        }
                    }
                    LOG.LOGINFO(" LoginState() : Login state [{0}]", State.state);
                }
                catch(Exception e)
                {
                    LOG.FATAL("异常：{0}", e.Message);
                }
            });
        }

        /// <summary>
        /// The existing channel is reused only if both names match the current ones; in that case
        /// the method returns true without calling Init again. Any name change discards the old
        /// channel, stores the new names and returns the result of the new channel's Init. For
        /// example, calling twice with the same names runs Init only once.
        /// </summary>
        public Boolean initPipe(String pipieName1,String pipeName2)
        {
            LOG.LOGINFO("PipeName1={0},PipeName2={1}",pipieName1,pipeName2);
            if (PipeReadName != pipieName1 || PipeWriteName != pipeName2)
            {
                moduleCommunicate2 = null;
            }
            if (moduleCommunicate2 == null)
            {
                PipeReadName = pipieName1;
                PipeWriteName = pipeName2;
                moduleCommunicate2 = new moduleCommunicate(PipeReadName, PipeWriteName);
                return moduleCommunicate2.Init(connectEvent, disConnectEvent, recvEvent);//初始化
            }
            return true;
        }

        /// <summary>
        /// Creates the ProcessModule lazily and binds its exit to disConnectEvent, so a child exit
        /// reaches listeners the same way a pipe disconnect does.
        /// </summary>
        public Boolean startPresenterModule()
        {
            LOG.LOGINFO("");
            if (processModule == null)
            {
                processModule = new ProcessModule();
                processModule.ProcesExitHandle += new System.EventHandler<object>(disConnectEvent);//绑定进程退出事件
            }

            //获取当前进程
            System.Diagnostics.Process.GetCurrentProcess();
            // The pipe names are copied into the start parameters only when a new StartParam is
            // created here; an existing one is sent as it is.
            if (_startParam == null)
            {
                _startParam = new StartParam();
                _startParam.sPipe1 = PipeReadName;
                _startParam.sPipe2 = PipeWriteName;
            }

            JceOutputStream _jos = new JceOutputStream();
            _startParam.WriteTo(_jos);
            _jos.toByteArray();
            String parameter = Convert.ToBase64String(_jos.toByteArray());
            //启动模块
            Boolean bRet = processModule.startupProcess(presenterModulePath, parameter);
            // A failed launch is reported through disConnectEvent with a null second argument, so
            // disconnect listeners also handle start failure.
            if (bRet == false)
            {
                LOG.ERROR("bRet = {0}", bRet);
                disConnectEvent(this, null);
            }
            return bRet;
        }
        #endregion

        #region private
        /// <summary>
        /// Marks the link usable before notifying listeners, so a ModuleConnect handler can send at
        /// once. Exceptions, including those from listeners, are swallowed.
        /// </summary>
        private void connectEvent(object obj1, object obj2)
        {
            bConnectState = true;
            try
            {
                LOG.LOGINFO("管道建立连接.{0}", (String)obj2);
                if (ModuleConnect != null)
                {
                    ModuleConnect(obj1, obj2);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the connected flag first, so sends made from a ModuleDisconnectEvent handler are
        /// refused.
        /// </summary>
        private void disConnectEvent(object obj1, object obj2)
        {
            bConnectState = false;
            try
            {
                 LOG.LOGINFO("管道连接断开.{0}", (String)obj2);

                if (ModuleDisconnectEvent != null)
                {
                    ModuleDisconnectEvent(obj1, obj2);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes the received object through unchanged; ModuleEventHandle.DataEventHandle is
        /// written to expect it as byte[].
        /// </summary>
        private void recvEvent(object obj1, object obj2)
        {
            try
            {
                if (DataEvent != null)
                {
                    DataEvent(obj1, obj2);
                }
            }
            catch (Exception e)
            {
                LOG.FATAL("异常：{0}", e.Message);
            }
        }

        /// <summary>
        /// Checks run in order: connected, non-null data, channel present. Each failure logs and
        /// returns false without sending anything.
        /// </summary>
        Boolean _sendData<T>(T data, int iProtocolId, int waitTime = 0)
        {
            if (!bConnectState)
            {
                LOG.ERROR(" 主播端未连接上管道。");
                return false;
            }

            if (data == null)
            {
                LOG.ERROR(" 发送数据时，数据为空");
                return false;
            }

            if (moduleCommunicate2 != null)
            {
                return moduleCommunicate2.sendData<T>(data, iProtocolId, waitTime);
            }
            else
            {
                LOG.ERROR(" 进程连接实例未初始化");
                return false;
            }
        }

        /// <summary>
        /// Sends the struct as it is, under its PipeProtocolTag, with no extra envelope.
        /// </summary>
        public Boolean sendServerBack<T>(T data, PipeProtocolTag iProtocolId, int waitTime = 0)
        {
            LOG.LOGINFO("透传请求。结果返回： iProtocolId={0},T={1}", (int)iProtocolId, data.ToString());
            return _sendData<T>(data, (int)iProtocolId, waitTime);
        }

        /// <summary>
        /// Wraps any Jce struct. Reflection finds its public WriteTo, serializes the struct into a
        /// Jce stream, and stores the bytes as ProcessToCPlus.vData under the inner tag. A type
        /// without a public WriteTo makes the method return false. Any reflection or serialization
        /// exception is logged and also makes it return false.
        /// </summary>
        public Boolean sendProcessToCPlus<T>(T data, ProcessToCPlusTag iProtocolId, int waitTime = 0)
        {
            ProcessToCPlus res = new ProcessToCPlus();
            res.iProtocolId = (int)iProtocolId;
            try
            {
                MethodInfo method = typeof(T).GetMethod("WriteTo");
                if (method == null)
                {
                    LOG.ERROR("类型错误，不能获取接口。");
                    return false;
                }
                Wup.Jce.JceOutputStream _jos = new Wup.Jce.JceOutputStream();
                method?.Invoke(data, new object[] { _jos });
                res.vData = _jos.toByteArray().ToList();

                if (iProtocolId != ProcessToCPlusTag.WINDOW_MESSAGE)
                {
                    LOG.LOGINFO("进程请求。结果返回： iProtocolId={0}，T={1}", (int)iProtocolId, data.ToString());
                }

                // The envelope always goes out with protocol id 4, whatever the inner tag is.
                return _sendData<ProcessToCPlus>(res, 4, waitTime);
            }
            catch (Exception ex)
            {
                LOG.FATAL("SendProcessToCPlus 异常：{0}", ex.Message);
                return false;
            }
        }
        #endregion
    }
}
