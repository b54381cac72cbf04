/*
 * Runs the server end of a named pipe: it accepts a client, reads its bytes asynchronously, cuts
 * them into length-prefixed frames and raises events for connect, disconnect and each frame. Init
 * builds the pipe and starts the wait for a client. The connect callback then starts a read loop,
 * where each read callback starts the next read before handing frames on. The pipe, the receive
 * buffer and the pending bytes are shared by these callbacks. SendData starts an asynchronous
 * write that its callback completes and flushes.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;


namespace PresenterModel.ZenterixIPC
{
    ///  <summary>
    ///  只用于服务端
    ///  </summary>
    public class IPCService : IDisposable
    {
        /// <summary>
        /// Null before Init and after a disconnect or Dispose, so every method checks it before
        /// use.
        /// </summary>
        NamedPipeServerStream _pipeServiec = null;
        /// <summary>
        /// Reused by every read, so frames are copied out of it before the next read is started.
        /// </summary>
        byte[] _recvBuf = null;
        /// <summary>
        /// Bytes read but not yet handed on: the start of a frame whose rest is still to come.
        /// </summary>
        List<byte> _pending = new List<byte>();
        private readonly int RecvBufCount = 8192;
        public EventHandler<object> EventConnected = null;
        public EventHandler<object> EventDisconnected = null; 
        /// <summary>
        /// Its object argument is one frame as a byte array, including its 4-byte length prefix.
        /// </summary>
        public EventHandler<object> EventRecv = null;

        public IPCService()
        {
            RecvBufCount = 8192;
        }

        ~IPCService()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (_pipeServiec != null)
            {
                if (_pipeServiec.IsConnected)
                {
                    _pipeServiec.Disconnect();
                }
                _pipeServiec.Close();
                _pipeServiec.Dispose();
                _pipeServiec = null;
            }
        }

        public bool IsConnected()
        {
            if (_pipeServiec == null || !_pipeServiec.IsConnected)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tears down any existing pipe first, then creates one allowing 20 server instances in
        /// byte mode; any exception is swallowed, so a failure shows only as IsConnected staying
        /// false.
        /// </summary>
        public void Init(string pipeName)
        {
            try
            {
                if (_pipeServiec != null)
                {
                    if (_pipeServiec.IsConnected)
                    {
                        _pipeServiec.Disconnect();
                    }
                    _pipeServiec.Close();
                    _pipeServiec.Dispose();
                    _pipeServiec = null;
                }

                if (_pipeServiec == null)
                {
                    _pipeServiec = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 20, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, RecvBufCount, RecvBufCount);
                    _recvBuf = new byte[RecvBufCount];
                    _pending.Clear();
                    _pipeServiec.BeginWaitForConnection(WaitForConnectionAsyncCallback, _pipeServiec);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Completes the wait, raises EventConnected, then starts the first read into _recvBuf.
        /// </summary>
        private void WaitForConnectionAsyncCallback(IAsyncResult result)
        {
            try
            {
                if (_pipeServiec != null)
                {
                    _pipeServiec.EndWaitForConnection(result);
                    EventConnected?.Invoke(this, null);
                    if (_recvBuf != null)
                    {
                        _pipeServiec.BeginRead(_recvBuf,0,RecvBufCount,new AsyncCallback(ReadAsyncCallback),_pipeServiec);
                    }
                }
            }
            catch 
            {

            }
        }

        private void ReadAsyncCallback(IAsyncResult ar)
        {
            try
            {
                int count = 0;
                // EndRead returning 0 means the client closed its end; that case and a dropped
                // connection both go to the else branch.
                if (_pipeServiec != null && _pipeServiec.IsConnected && (count = _pipeServiec.EndRead(ar)) > 0)
                {             
                    // Whole frames are cut out by their int32 length prefix (which counts its own
                    // 4 bytes) before the buffer is reused; a frame split over reads waits in
                    // _pending, and several frames in one read are handed on one by one, each
                    // with its prefix.
                    _pending.AddRange(new ArraySegment<byte>(_recvBuf, 0, count));
                    List<byte[]> frames = new List<byte[]>();
                    while (_pending.Count >= 4)
                    {
                        // Little-endian int32: bytes 0A 00 00 00 give 10, a frame of the 4-byte
                        // prefix plus 6 payload bytes; with 14 bytes pending, 10 are cut out and 4
                        // wait for more.
                        int size = _pending[0] | _pending[1] << 8 | _pending[2] << 16 | _pending[3] << 24;
                        // A size below 4, including a negative one, cannot even cover its own
                        // prefix, so all pending bytes are dropped and the loop ends.
                        if (size < 4)
                        {
                            _pending.Clear();
                        }
                        else if (_pending.Count >= size)
                        {
                            frames.Add(_pending.GetRange(0, size).ToArray());
                            _pending.RemoveRange(0, size);
                            continue;
                        }
                        break;
                    }
                    // The next read is started before the events are raised, so it can refill
                    // _recvBuf while handlers run; the frames are already separate copies.
                    _pipeServiec.BeginRead(_recvBuf, 0, RecvBufCount, new AsyncCallback(ReadAsyncCallback), _pipeServiec);
                    foreach (byte[] frame in frames)
                    {
                        EventRecv?.Invoke(this, frame);
                    }
                }
                else
                {
                    // No new wait for a client is started here, so Init must be called again to
                    // accept another one.
                    _pipeServiec.Close();
                    _pipeServiec.Dispose();
                    _pipeServiec = null;
                    EventDisconnected?.Invoke(this, null);
                }
            }
            catch 
            {
            }
        }

        private void WriteAsyncCallBack(IAsyncResult ar)
        {
            try
            {
                if (_pipeServiec != null && _pipeServiec.IsConnected)
                {
                    _pipeServiec.EndWrite(ar);
                    _pipeServiec.Flush();
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Returns true once the write has been started, not when it has been delivered; a null
        /// array throws inside the try, so the result is false.
        /// </summary>
        public bool SendData(byte[] data)
        {
            try
            {
                if (_pipeServiec != null && _pipeServiec.IsConnected && _pipeServiec.CanWrite)
                {
                    _pipeServiec.BeginWrite(data, 0, data.Length, WriteAsyncCallBack, _pipeServiec);
                    return true;
                }
            }
            catch 
            {
            }
            return false;
        }
    }
}
