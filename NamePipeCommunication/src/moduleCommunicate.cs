/*
 * Pairs two pipe servers to talk to another process: the one built with bWrite false receives
 * frames and the one built with bWrite true sends them. Init creates both, wires the caller's
 * connect and disconnect handlers to each, and routes received frames through EventDataHandle,
 * which strips the length prefix and raises EventData with the body. sendData serializes a JCE
 * object or takes raw bytes. _sendData then wraps the bytes as Base64 text in a PipeProtocol1,
 * length-prefixes the encoded envelope and writes it on the sending pipe.
 */
using System;
using System.Linq;
using System.Text;
using Wup.Jce;
namespace NamePipeCommunication
{
    /// <summary>
    /// 外部和 presenter模块通信的工具类
    /// </summary>
    public class moduleCommunicate
    {
        IPCNamedPipeServer _readPipe;
        IPCNamedPipeServer _writePipe;
        private string _strReadPipeName;
        private string _strWritePipeName;
        public EventHandler<Object> EventData;
        public moduleCommunicate(string strReadPipeName, string strWritePipeName)
        {
            _strReadPipeName = strReadPipeName;
            _strWritePipeName = strWritePipeName;
        }
        ~moduleCommunicate()
        {
            _readPipe = null;
            _writePipe = null;
        }
        public bool Init(EventHandler<Object> connectedEvent, EventHandler<Object> disconnected, EventHandler<Object> recv)
        {
            // Each call subscribes recv once more, and the pipes' init calls do the same with the
            // other handlers, so calling Init twice delivers every message twice.
            EventData += recv;
            if (null == _readPipe)
            {
                _readPipe = new IPCNamedPipeServer(_strReadPipeName, false);
            }
            if (null == _writePipe)
            {
                _writePipe = new IPCNamedPipeServer(_strWritePipeName, true);
            }
            // If the receiving pipe fails, the sending pipe's init is skipped. Both references are
            // then dropped, after which resetPipe does nothing until Init runs again.
            if ((false == _readPipe.init(connectedEvent,disconnected,EventDataHandle))
                || (false == _writePipe.init(connectedEvent, disconnected, EventDataHandle)))
            {
                LOG.ERROR("初始化管道失败.");
                _readPipe = null;
                _writePipe = null;
                return false;
            }
            return true;
        }

        public void resetPipe()
        {
            // For each pipe that exists, this closes and recreates the pipe and starts a fresh
            // wait for a client.
            if (_readPipe != null)
                _readPipe.createPipeAndWait();
            if (_writePipe != null)
                _writePipe.createPipeAndWait();
        }
        public bool sendData<T>(T data,int iProtocolId,int waitTime = 0)
        {
            bool bRet = false;
            // Looks up a public WriteTo by reflection. Values that have one, other than byte
            // arrays, are serialized into a JceOutputStream, byte arrays are sent as they are, and
            // anything else returns false without sending.
            System.Reflection.MethodInfo mi = typeof(T).GetMethod("WriteTo");
            JceOutputStream os = new JceOutputStream();
            if (mi != null && data.GetType() != typeof(Byte[]))
            {
                mi?.Invoke(data, new Object[] { os });
                bRet = _sendData(os.toByteArray(), iProtocolId, waitTime);
            }
            else if( data.GetType() == typeof(Byte[]))
            {
                bRet = _sendData((Object)data, iProtocolId,waitTime);
            }
            return bRet;
        }
        private bool _sendData(Object data,int iProtocolId,int waitTime = 0)
        {
            bool bRet = false;
            try
            {
                if (data != null)
                {
                    if (data != null && data.GetType() == typeof(Byte[]))
                    {
                        PipeProtocol1 p = new PipeProtocol1();
                        p.iProtocolId = iProtocolId;
                        // The body travels as Base64 text, where every 3 bytes become 4 ASCII
                        // characters, so a 30-byte payload yields a 40-byte vData.
                        string sSrc = Convert.ToBase64String((Byte[])data);
                        p.vData = Encoding.ASCII.GetBytes(sSrc).ToList();

                        JceOutputStream os = new JceOutputStream();
                        p.WriteTo(os);
                        var buffer = os.toByteArray();
                        // Prepends the total frame length, counting these 4 bytes, in the form
                        // StartRecvDataFromClient expects; a 60-byte envelope is sent as 64 bytes
                        // with prefix 64.
                        var newBuffer = new Byte[buffer.Length + 4];
                        var tempLength = BitConverter.GetBytes(buffer.Length + 4);
                        Array.Copy(tempLength, 0, newBuffer, 0, tempLength.Length);
                        Array.Copy(buffer, 0, newBuffer, 4, buffer.Length);
                        bRet = _writePipe.SendIPCData(newBuffer,waitTime);
                    }

                }
            }
            catch
            {
                LOG.ERROR("发送数据异常。iProtocolId={0}",iProtocolId);
            }
            return bRet;
        }
        void EventDataHandle(Object data,Object len)
        {
            // Receives the receiving server's reusable buffer and the frame length; the body is
            // copied out because the next frame overwrites that buffer. EventData gets the body
            // still JCE-encoded, and nothing here decodes a PipeProtocol1.
            int iDataLength = (Int32)len;
            Byte[] d = (Byte[])data;
            if (iDataLength == 0 || d == null) return;
            try
            {
                //去掉数据长度标志
                Byte[] newData = new Byte[(Int32)len - IPCNamedPipeServer.dataLengthFlagSize];
                // len includes the prefix, so a prefix of 104 yields a 100-byte copy taken from
                // offset 4, and a frame holding only the prefix raises EventData with an empty
                // array.
                Array.Copy((Byte[])data, IPCNamedPipeServer.dataLengthFlagSize, newData, 0, (Int32)len - IPCNamedPipeServer.dataLengthFlagSize);
                EventData?.Invoke(this, newData);
            }
            catch
            {
                LOG.ERROR("数据处理异常。");
            }
    
        }


    }
}
