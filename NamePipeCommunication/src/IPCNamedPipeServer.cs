/*
 * Hosts one end of a named pipe as a server that waits in the background for a single client and,
 * after each disconnect, closes and recreates the pipe to wait again until disposed. init
 * subscribes the three callbacks and calls createPipeAndWait. That method rebuilds the pipe
 * through ResetPipe and starts a task that blocks in WaitForConnection, raises EventConnected and
 * then hands off to StartRecvDataFromClient. A server built with bWrite false reads
 * length-prefixed frames and passes each to EventRecv, while one built with bWrite true only
 * drains incoming bytes and may send through SendIPCData. sendLocker keeps a write and ClosePipe
 * from overlapping on the shared stream.
 */
using System;
using System.Threading.Tasks;
using System.IO.Pipes;

namespace NamePipeCommunication
{
    class IPCNamedPipeServer : IDisposable
    {
        public void Dispose()
        {
            // Set before closing so that the receive loop, which ends when the pipe closes, finds
            // bExit set in createPipeAndWait and does not open a new pipe.
            bExit = true;
            ClosePipe();
        }

        /// <summary>
        /// Closes the current pipe. ResetPipe opens a new one after it; Dispose also ends the
        /// receive loop (bExit).
        /// </summary>
        private void ClosePipe()
        {
            LOG.LOGINFO(" Dispose PipeName={0}",_pipeName);
            if (_pipe != null)
            {
                try
                {
                    // Taken so the pipe is not disconnected or closed while the task in
                    // SendIPCData is in the middle of a Write on it.
                    lock (sendLocker)
                    {
                        if (_pipe.IsConnected)
                        {
                            _pipe.Disconnect();

                        }
                        _pipe.Close();
                    }

                }
                catch (Exception ex)
                {
                    // Failures are only logged; _pipe keeps the closed instance until ResetPipe
                    // replaces it.
                    LOG.FATAL("异常：{0}",ex.Message);
                }
            }
        }

        private NamedPipeServerStream _pipe;
        public EventHandler<Object> EventConnected;
        public EventHandler<Object> EventDisconnected;
        public EventHandler<Object> EventRecv;
        int _PipeBufferSize = 1024;
        /// <summary>
        /// Upper bound for a frame's length prefix, which counts the 4 prefix bytes too; a larger
        /// value ends the receive loop.
        /// </summary>
        int _MAX_DATA_LENGTH = 10485760;
        string _pipeName = "";
        private byte[] _recvTempData;
        /// <summary>
        /// Size of the Int32 length prefix that starts every frame; moduleCommunicate strips the
        /// same number of bytes.
        /// </summary>
        public static int dataLengthFlagSize = 4;
        Object sendLocker = new Object();
        bool _bEnableWrite = false;
        bool bExit = false;
        public IPCNamedPipeServer(string pipeName,bool bWrite)
        {
            _pipeName = pipeName;
            _bEnableWrite = bWrite;
            LOG.LOGINFO("{0},bWrite={1}", pipeName, bWrite);
            // Starts at 1024 bytes and is replaced by a larger array when a frame needs more; this
            // is also the array handed to EventRecv.
            _recvTempData = new byte[_PipeBufferSize];
        }
        ~IPCNamedPipeServer()
        {
            LOG.LOGINFO(" ~IPCNamedPipeServer PipeName={0}", _pipeName);
            bExit = true;
            Dispose();
        }
        public bool init(EventHandler<Object> connectedEvent, EventHandler<Object> disconnected, EventHandler<Object> recv)
        {
            EventConnected += connectedEvent;
            EventDisconnected += disconnected;
            EventRecv += recv;
           
            return createPipeAndWait();
        }
        public bool createPipeAndWait()
        {
            // Returning true here lets the reconnect after a disconnect in StartRecvDataFromClient
            // end quietly once Dispose has run.
            if(bExit)
            {
                LOG.LOGINFO(" createPipeAndWait bExit={0}",bExit);
                return true;
            }
            if (false == ResetPipe())
            {
                LOG.ERROR(" ResetPipe fail");
                return false;
            }
            // Runs in the background so the caller returns at once; any exception, such as one
            // from WaitForConnection on a pipe closed meanwhile, is swallowed and no retry is
            // made.
            Task.Run(() =>
            {
                try
                {
                    LOG.LOGINFO("{0},等待连接.",_pipeName);
                    _pipe.WaitForConnection();
                    EventConnected?.Invoke(this, _pipeName);

                    StartRecvDataFromClient();
                }
                catch { }
                
            });
            return true;
        }

        public bool ResetPipe()
        {
            bool bRet = false;
            try
            {
                ClosePipe();
                // Allows one server instance, in byte mode, with in and out buffer sizes of 1;
                // creating it while another instance of the same name is open throws, which is
                // logged and returned as false.
                _pipe = new NamedPipeServerStream(_pipeName,
                    PipeDirection.InOut,
                    1,
                    PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous,
                    1,
                    1);
                bRet = true;
            }
            catch (Exception ex)
            {
                LOG.ERROR("  创建管道失败：{0},{1}", _pipeName, ex.Message);
            }
            return bRet;
        }
        void _handleData(Byte[] data, Int32 len)
        {
            try
            {
                EventRecv?.Invoke(data, len);
            }
            catch (Exception ex)
            {
                LOG.FATAL("异常：{0}",ex.Message);
            }
        }
        /// <summary>
        /// Fills _recvTempData from offset onward with exactly len bytes, looping because Read can
        /// return fewer bytes than asked. It stops early when Read returns 0 or the pipe
        /// disconnects, and then reports false; with len 0 it reads nothing and returns true.
        /// </summary>
        bool readData(ref Byte[] data, Int32 len, Int32 offset = 0)
        {
            bool bRet = false;
            Int32 iSize = 0;
            {
                iSize = 0;
                while (iSize < len && _pipe != null && _pipe.IsConnected)
                {
                    Int32 c = _pipe.Read(_recvTempData, iSize + offset, len- iSize);
                    if (c <= 0) break;
                    iSize += c;
                }
            }
            if (iSize == len)
            {
                bRet = true;
            }
            return bRet;
        }
        void StartRecvDataFromClient()
        {
            try
            {
                Task.Run(() =>
                {
                    while (true)
                    {
                        try
                        {
                            // Zeroes the whole buffer before each frame, so bytes from a longer
                            // earlier frame are not left after the new data.
                            Array.Clear(_recvTempData, 0, _recvTempData.Length);
                            // A sending-side server discards whatever the client sends; a read of
                            // 0 bytes means the client closed its end, which ends the loop and
                            // triggers the reconnect below.
                            if (_bEnableWrite)
                            {
                                if (_pipe.Read(_recvTempData, 0, _recvTempData.Length) == 0)
                                {
                                    break;
                                }
                                continue;
                            }
                            //读取长度标志
                            if (false == readData(ref _recvTempData, dataLengthFlagSize))
                            {
                                LOG.ERROR(" 读取数据长度无效：{0}",_pipeName);
                                break;
                            }
                            // The prefix is the whole frame length including itself: a 100-byte
                            // body arrives as prefix 104, after which 100 more bytes are read at
                            // offset 4.
                            var iDataLength = BitConverter.ToInt32(_recvTempData, 0);

                            if (iDataLength > _MAX_DATA_LENGTH)
                            {
                                LOG.ERROR(" 读取数据长度无效：{0}，｛1｝>{2}", _pipeName, iDataLength, _MAX_DATA_LENGTH);
                                break;
                            }
                            // Grows with 1024 bytes of spare room and copies the old contents so
                            // the prefix at the start survives; for example, a prefix of 2000
                            // gives a 3024-byte buffer.
                            if (iDataLength > _recvTempData.Length)
                            {
                                var _recvTempDataOld = new byte[iDataLength + _PipeBufferSize];
                                Array.Copy(_recvTempData, _recvTempDataOld, _recvTempData.Length);
                                _recvTempData = _recvTempDataOld;
                            }
                            if (false == readData(ref _recvTempData, iDataLength - dataLengthFlagSize, dataLengthFlagSize))
                            {
                                LOG.ERROR("获取数据错误。");
                                break;
                            }

                            // Passes the whole buffer and the frame length with the prefix
                            // included; the buffer may be longer than the frame and is reused for
                            // the next one, so handlers must copy what they keep.
                            _handleData(_recvTempData, iDataLength);
                        }
                        catch
                        {
                            LOG.ERROR(" 读取数据异常：{0}", _pipeName);
                            break;
                        }
                    }
                    // Every exit from the loop reaches here: subscribers hear of the disconnect,
                    // then createPipeAndWait recreates the pipe and waits for the next client
                    // unless Dispose set bExit.
                    if (_pipe != null)
                    {
                        try
                        {
                            EventDisconnected?.Invoke(this, _pipeName);

                            createPipeAndWait();
                        }
                        catch { }
                    }
                });
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Returns true once the write is queued on a task, not when it finishes, and write errors
        /// inside the task are only logged. A nonzero waitTime waits up to that many milliseconds
        /// and ignores whether the write completed. It returns false on a server built with bWrite
        /// false or without a connected, writable client.
        /// </summary>
        public bool SendIPCData(Byte[] data, int waitTime = 0)
        {
            try
            {
                if (_pipe == null || !_pipe.IsConnected || !_pipe.CanWrite || false == _bEnableWrite)
                {
                    return false;
                }
                var task = Task.Run(() =>
                {
                    lock (sendLocker)
                    {
                        try
                        {
                            _pipe.Write(data, 0, data.Length);
                            _pipe.Flush();

                        }
                        catch (Exception ex)
                        {
                            LOG.FATAL("发送IPC数据异常：{0}", ex.Message);
                        }
                    }

                });
                if (waitTime != 0)
                {
                    task.Wait(waitTime);
                }
                return true;
            }
            catch (Exception ex)
            {
                LOG.FATAL("发送IPC数据异常：{0}", ex.Message);
            }
            return false;
        }
    }
}
