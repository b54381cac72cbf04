/*
 * Keeps one WebSocket connection to the platform's server and sends packed requests over it, with
 * HTTP through NetFunc as the fallback or as a competitor. A request gets an id from
 * RandomRequestId and is encoded with that id. The caller then waits on a semaphore stored in
 * vDictSemphore under the id, and OnDataReceived releases it when a response with the same id
 * arrives. Register stores the tid, sid and uid it sends, and the Opened handler reuses them to
 * register again after each reconnect. Unless WSDisconnect set bManualClose, the Closed handler
 * reconnects after one second.
 */
using ZENTERIX;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using Wup;
using Wup.Jce;
using WebSocket4Net;
using TelriTia;
using RensaNia;

namespace AlbeRen
{
    public class NetService
    {

        /// <summary>
        /// Shared identity object that DoLaunch and VerifyZenterixToken write into and attach to
        /// their requests. Its uid, guid and token therefore reflect the most recent call.
        /// </summary>
        public UserId UserId { get; set; } = new UserId();
        public const string Const_ZenterixUA = "pc_exe&1.0&official";

        private WebSocket ws;

        /// <summary>
        /// Test mode's server: the stand-in (stubs/ZenterixServer) on this machine. The other
        /// addresses come from the settings CdnWsUri and OwsWsUri (App.config appSettings).
        /// </summary>
        public static string TestWsUri { get; set; } = "ws://127.0.0.1:16258";

        /// <summary>The platform's server outside test mode: the setting OwsWsUri.</summary>
        public static string OwsWsUri => ConfigurationManager.AppSettings["OwsWsUri"] ?? "ws://ows.api.example:80";

        #region 属性

        /// <summary>
        /// Stamps the client UA onto UserId once, so every request that carries UserId includes it.
        /// </summary>
        public NetService()
        {
            UserId.sZenteRixUA = Const_ZenterixUA;
        }

        /// <summary>
        /// Set by Register, and sent again by the Opened handler on reconnect.
        /// </summary>
        public Int64 lSelfUid { get; set; }
        /// <summary>
        /// 观看的主播的id
        /// </summary>
        public Int64 lPresentUid { get; set; }
        /// <summary>
        /// Register sets this and lSid; the Opened handler re-registers only when both are
        /// non-zero.
        /// </summary>
        public Int64 lTid { get; set; }
        public Int64 lSid { get; set; }

        /// <summary>
        /// Returns false when no socket was ever created or reading its state throws; otherwise
        /// returns whether the socket is Open.
        /// </summary>
        public bool IsWsConnected()
        {
            try
            {
                if (ws != null)
                {
                    return ws.State == WebSocketState.Open;
                }
            }
            catch { }
            return false;
        }
        #endregion

        /// <summary>
        /// Pending WebSocket requests keyed by request id. WSSendAsync adds and removes entries and
        /// OnDataReceived fills them, always under a lock on this dictionary, because the two run
        /// on different threads.
        /// </summary>
        private Dictionary<int, ReqSemaphoreItem> vDictSemphore = new Dictionary<int, ReqSemaphoreItem>();

        #region 事件
        /// <summary>
        /// EventWSConnected is raised after the optional re-registration in the Opened handler.
        /// EventWsDisconnected is raised on every close, including a manual one.
        /// </summary>
        public event EventHandler EventWSConnected;
        public event EventHandler EventWsDisconnected;
        /// <summary>
        /// Raised for every decoded response that is not dropped, whether or not a WSSendAsync
        /// caller was waiting for it.
        /// </summary>
        public event EventHandler<UniPacket> EventWSMsgReq;

        public event EventHandler<WSPushMessage> EventWSMsgPush;
        public event EventHandler<string> EventDoLaunch;

        #endregion

        #region 申请requestid

        /// <summary>
        /// Static, so it serializes id allocation across all NetService instances, even though each
        /// instance keeps its own iReqId counter.
        /// </summary>
        private static Semaphore randomSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// 申请requestid
        /// response跟request的ID保持一致
        /// </summary>
        public int RandomRequestId()
        {
            // Ids run from 30001 to 40000. The counter starts at 30000, so the first call returns
            // 30001. The call that brings it to 40000 returns 40000 and resets the counter to
            // 30000, so the next call returns 30001 again. OnDataReceived accepts exactly this
            // range.
            randomSemaphore.WaitOne();

            int iReqRet = ++iReqId;

            if (iReqId >= 40000)
            {
                iReqId = 30000;
            }
            randomSemaphore.Release();
            return iReqRet;
        }
        int iReqId = 30000;

        #endregion

        #region ws
        /// <summary>
        /// A string that is not an absolute URI is ignored silently. Otherwise any previous socket
        /// is disposed, and a new one is built, wired and opened.
        /// </summary>
        public void WSConnect(string wsUri)
        {
            try
            {
                if (!Uri.IsWellFormedUriString(wsUri, UriKind.Absolute))
                {
                    return;
                }
                this.ws?.Dispose();
                // Cleared so that closes of the new socket trigger reconnects again after an
                // earlier WSDisconnect.
                bManualClose = false;

                ws = new WebSocket(wsUri, "", null, null, "", "", WebSocketVersion.None, null);
                // On open, the handler first re-sends the registration saved by an earlier
                // Register call and only then raises EventWSConnected. Listeners therefore see a
                // socket that is already registered.
                ws.Opened += async (s, e) =>
                {
                    try
                    {
                        //send 注册包
                        if (lTid != 0 && lSid != 0)
                        {
                            await Register(lTid, lSid, lSelfUid);
                        }

                        this.EventWSConnected?.Invoke(this, null);
                    }
                    catch { }
                };
                ws.Closed += async (s, e) =>
                {
                    try
                    {
                        this.EventWsDisconnected?.Invoke(this, null);
                        // The flag is checked both before and after the one-second pause. A
                        // WSDisconnect during the pause therefore still stops the reconnect.
                        if (bManualClose)
                        {
                            return;
                        }

                        await Task.Delay(TimeSpan.FromSeconds(1));
                        if (bManualClose)
                        {
                            return;
                        }
                        // In test mode the handler always reconnects to TestWsUri. Otherwise it
                        // alternates: odd values of lRepeat use the CdnWsUri setting and even
                        // values use OwsWsUri. The first reconnect (lRepeat 1) goes to CDN, the
                        // second goes to OWS, and so on.
                        if (RensaNiaServer.Instance().IsTest)
                        {
                            WSConnect(TestWsUri);
                        }
                        else
                        {
                            lRepeat++;
                            if (lRepeat % 2 == 1)
                            {
                                WSConnect(ConfigurationManager.AppSettings["CdnWsUri"] ?? "ws://cdnws.api.example");
                            }
                            else
                            {
                                WSConnect(OwsWsUri);
                            }
                        }
                    }
                    catch { }
                };
                ws.DataReceived += this.OnDataReceived;
                ws.Open();
            }
            catch { }
        }

        /// <summary>
        /// Counts reconnect attempts for the life of the object and is never reset, so the
        /// alternation continues across successful connections.
        /// </summary>
        private Int64 lRepeat;
        private volatile bool bManualClose;
        /// <summary>
        /// send 注销包
        /// </summary>
        /// <returns></returns>
        async public Task Deregister()
        {
            try
            {
                if (ws.State == WebSocketState.Open)
                {
                    await Task.Run(() => SendDeregisterPacket());
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets bManualClose before closing so the Closed handler does not reconnect. A socket that
        /// is not open is left as it is.
        /// </summary>
        public void WSDisconnect()
        {
            bManualClose = true;
            if (ws != null && ws.State == WebSocketState.Open)
            {
                ws.Close();
            }
        }
        /// <summary>
        /// Each frame is a JCE-encoded WebSocketCommand whose payload vData is decoded according to
        /// iCmdType.
        /// </summary>
        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (e?.Data != null)
                {
                    JceInputStream _is = new JceInputStream(e.Data);
                    WebSocketCommand rsp = new WebSocketCommand();
                    rsp.ReadFrom(_is);

                    if (rsp?.vData != null)
                    {
                        switch (rsp.iCmdType)
                        {
                            case (int)ZENTERIX.EWebSocketCommandType.EWSCmd_WupRsp:
                                UniPacket req = new UniPacket();
                                req.Decode(rsp.vData.ToArray(), 0);
                                // Drops a response when the int read from it is negative; -1 is
                                // used when the value is absent.
                                if (req.Get<int>("", -1) < 0)
                                { }
                                else
                                {

                                    // Only ids in the RandomRequestId range are matched to waiting
                                    // callers. A response whose id has no pending entry, for
                                    // example because its waiter timed out and removed it, is only
                                    // raised as an event.
                                    if (req.RequestId >= 30000 && req.RequestId <= 40000)
                                    {
                                        lock (vDictSemphore)
                                        {
                                            if (vDictSemphore.ContainsKey(req.RequestId))
                                            {
                                                // Stores the packet before releasing the semaphore,
                                                // so the woken WSSendAsync can read Packet from the
                                                // entry.
                                                vDictSemphore[req.RequestId].Packet = req;
                                                vDictSemphore[req.RequestId].reqSignal.Release();
                                                vDictSemphore[req.RequestId].data = rsp.vData.ToArray();
                                            }
                                        }

                                    }
                                    this.EventWSMsgReq?.Invoke(this, req);

                                }
                                break;
                            case (int)ZENTERIX.EWebSocketCommandType.EWSCmd_WSPushMessage:
                                {
                                    JceInputStream _is2 = new JceInputStream(rsp.vData.ToArray());
                                    WSPushMessage push = new WSPushMessage();
                                    push.ReadFrom(_is2);
                                    // Push messages with iUri 0 are ignored; the others go to
                                    // EventWSMsgPush.
                                    if (push == null || push.iUri == 0)
                                    {

                                    }
                                    else
                                    {
                                        EventWSMsgPush.Invoke(this, push);
                                    }
                                }

                                break;
                            case (int)EWebSocketCommandType.EWSCmd_VerifyZenterixTokenRsp:
                                {
                                    JceInputStream _is2 = new JceInputStream(rsp.vData.ToArray());
                                    WSVerifyZenterixTokenRsp verifyResult = new WSVerifyZenterixTokenRsp();
                                    verifyResult.ReadFrom(_is2);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

            }
            catch { }
        }


        #endregion

        #region 打点使用doLaunch

        /// <summary>
        /// doLaunch统计
        /// </summary>
        /// <param name="lUid">当前观看的用户</param>
        /// <param name="guid">guid，如果不是阶段登录都是空的</param>
        public void DoLaunch(Int64 lUid, string guid = "")
        {
            try
            {
                Task.Run(async () =>
                {
                    LiveLaunchReq req = new LiveLaunchReq();
                    req.tId = UserId;
                    req.tId.lUid = lUid;
                    req.tId.sGuid = guid;
                    {
                        var tLiveUB = new LiveUserbase();
                        tLiveUB.eSource = 1;
                        req.tLiveUB = tLiveUB;
                    }

                    // rsp is the default value when both transports fail or throw. The pattern
                    // check below then skips all updates.
                    var rsp = await ReqDataAsync<LiveLaunchReq, LiveLaunchRsp>(req, "doLaunch", true, "launch");

                    if (rsp is LiveLaunchRsp liveLaunchRsp)
                    {
                        UserId.sGuid = liveLaunchRsp.sGuid;
                        string guid_temp = null;
                        // With no guid passed, lUid 5 and a response guid "abc", the event gets
                        // "5&abc". If guid "old" was passed and "abc" comes back, it gets "5#abc".
                        // A passed guid equal to the response raises no event.
                        if (guid == "" && liveLaunchRsp.sGuid != null)
                        {
                            guid_temp = lUid.ToString() + "&" + liveLaunchRsp.sGuid;
                            EventDoLaunch?.Invoke(this, guid_temp);
                        }
                        else if (guid != liveLaunchRsp.sGuid)
                        {
                            guid_temp = lUid.ToString() + "#" + liveLaunchRsp.sGuid;
                            EventDoLaunch?.Invoke(this, guid_temp);
                        }
                    }



                });
            }
            catch { }
        }

        #endregion

        #region 注册
        /// <summary>
        /// 注册
        /// </summary>
        public async Task Register(Int64 tid, Int64 sid, Int64 uid = 0)
        {
            var uniInfoLocal = this;
            if (uniInfoLocal.ws != null && uniInfoLocal.ws.State == WebSocketState.Open)
            {
                {
                    try
                    {
                        await Task.Run(() =>
                        {
                            WSUserInfo wsUserInfo = new WSUserInfo();
                            lTid = wsUserInfo.lTid = tid;
                            lSid = wsUserInfo.lSid = sid;
                            lSelfUid = wsUserInfo.lUid = uid;

                            byte[] buffer = null;
                            // The buffer stays null if encoding produces nothing, and then nothing
                            // is sent.
                            Protocol.WSPacketEncode<WSUserInfo>(wsUserInfo, EWebSocketCommandType.EWSCmd_RegisterReq, out buffer);

                            if (buffer != null)
                            {
                                ws?.Send(buffer, 0, buffer.Length);
                            }
                        });
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region 发送数据


        /// <summary>
        /// 发送消息
        /// jce打包
        /// http or ws
        /// </summary>
        async public Task<Rsp> ReqDataAsync<Req, Rsp>(Req req, string function, bool bWhenAny = true, string servant = "liveui")
        {

            try
            {
                if (ws == null || ws.State != WebSocketState.Open)
                {
                    Rsp httpRsp = default(Rsp);

                    httpRsp = await NetFunc.PacketHttpSend<Req, Rsp>(req, function, servant);
                    return httpRsp;
                }


                if (bWhenAny == false)
                {
                    Rsp wsRsp = await WSSendAsync<Req, Rsp>(req, function, servant);
                    // For reference types a WebSocket timeout shows up as null, which triggers the
                    // HTTP retry. For a value-type Rsp, the comparison is never true.
                    if (wsRsp == null)
                    {
                        wsRsp = await NetFunc.PacketHttpSend<Req, Rsp>(req, function, servant);
                    }
                    return wsRsp;
                }

                Task<Rsp> taskWS = Task.Run(async () =>
                {
                    Rsp wsRsp = await WSSendAsync<Req, Rsp>(req, function, servant);
                    // A failed transport waits one extra second before completing. This gives the
                    // other transport the chance to finish first with a real result, so a quick
                    // failure does not win the race.
                    if (wsRsp == null)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1));
                    }
                    return wsRsp;
                });

                Task<Rsp> t1 = Task.Run(async () =>
                {
                    Rsp httpRsp = default(Rsp);

                    httpRsp = await NetFunc.PacketHttpSend<Req, Rsp>(req, function, servant);
                    if (httpRsp == null)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(1));
                    }
                    return httpRsp;
                });

                // WhenAny returns the first finished task; the other task keeps running and its
                // result is discarded.
                var firstTask = await Task.WhenAny(new List<Task<Rsp>>() { taskWS, t1 });

                {
                    return await firstTask;
                }
            }
            catch { }

            return default(Rsp);
        }


        /// <summary>
        /// ws发送二进制
        /// </summary>
        /// <param name="data"></param>
        public void ReqDataAsyncWs(byte[] data)
        {
            try
            {
                WebSocketCommand rsp = new WebSocketCommand();
                rsp.iCmdType = 3;
                rsp.vData = new List<byte>(data);

                JceOutputStream os = new JceOutputStream();
                rsp.WriteTo(os);

                byte[] arr = os.toByteArray();
                WSSendAsync(arr);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 发送二进制
        /// </summary>
        /// <param name="data"></param>
        async public Task<byte[]> ReqDataSyncHttp(byte[] data)
        {
            byte[] rsp = null;
            try
            {
                rsp = await NetFunc.PacketHttpSend(data);
            }
            catch { }
            return rsp;
        }

        private void SendDeregisterPacket()
        {
            var uniInfoLocal = this;
            WSDeRegisterReq wsDeRegister = new WSDeRegisterReq();
            // Builds a deregistration request with a fixed type and sends it only if encoding
            // produced a buffer.
            wsDeRegister.iDeRegisterType = 2;

            byte[] buffer = null;
            Protocol.WSPacketEncode<WSDeRegisterReq>(wsDeRegister,
                                              EWebSocketCommandType.EWSCmd_DeRegisterReq, out buffer);

            if (buffer != null)
            {
                uniInfoLocal.ws?.Send(buffer, 0, buffer.Length);
            }
        }


        /// <summary>
        /// Allocates an id and registers a fresh semaphore for it before sending, so a fast
        /// response cannot arrive before the entry exists. It then blocks a pool thread for up to
        /// five seconds. On a signal it reads "tRsp" from the stored packet. In every case it
        /// disposes and removes the entry, so ids can be reused after wrap-around.
        /// </summary>
        async public Task<Rsp> WSSendAsync<Req, Rsp>(Req req, string function, string servant = "liveui")
        {
            var uniInfoLocal = this;
            Rsp data = default(Rsp);
            await Task.Run(() =>
                  {
                      try
                      {

                          byte[] buffer = null;
                          var requestId = uniInfoLocal.RandomRequestId();
                          Protocol.WSUniPacketEncode<Req>(req,
                                                          requestId,
                                                          function,
                                                          out buffer,
                                                          servant);


                          Semaphore reqSignal = new Semaphore(0, 1);
                          lock (vDictSemphore)
                          {
                              if (!vDictSemphore.ContainsKey(requestId))
                              {
                                  vDictSemphore.Add(requestId, new ReqSemaphoreItem());
                              }
                              vDictSemphore[requestId].reqSignal = reqSignal;
                          }
                          // If the socket is not open nothing is sent, but the wait below still
                          // runs for the full five seconds before returning the default.
                          if (uniInfoLocal.ws != null && uniInfoLocal.ws.State == WebSocketState.Open)
                          {
                              uniInfoLocal.ws.Send(buffer, 0, buffer.Length);
                          }
                          bool signaled = reqSignal.WaitOne(TimeSpan.FromSeconds(5));
                          lock (vDictSemphore)
                          {
                              if (signaled)
                              {
                                  if (vDictSemphore.ContainsKey(requestId))
                                  {
                                      if (vDictSemphore[requestId].Packet != null)
                                      {
                                          data = vDictSemphore[requestId].Packet.Get<Rsp>("tRsp", data);
                                      }
                                  }

                              }
                              if (vDictSemphore.ContainsKey(requestId))
                              {
                                  vDictSemphore[requestId].reqSignal.Dispose();
                                  vDictSemphore.Remove(requestId);
                              }
                          }


                      }
                      catch { }
                  });
            return data;
        }



        /// <summary>
        /// Fire-and-forget: returns immediately, and the bytes are dropped if the socket is not
        /// open when the background task runs.
        /// </summary>
        public void WSSendAsync(byte[] bytes)
        {
            var uniInfoLocal = this;
            Task.Run(() =>
            {
                try
                {
                    if (uniInfoLocal.ws != null && uniInfoLocal.ws.State == WebSocketState.Open)
                    {
                        uniInfoLocal.ws.Send(bytes, 0, bytes.Length);
                    }
                }
                catch { }
            });
        }
        #endregion

        #region 校验
        /// <summary>
        /// 校验huyatoken
        /// </summary>
        public async Task VerifyZenterixToken(Int64 uid, String token, bool bAudience = true)
        {
            var uniInfoLocal = this;
            try
            {
                await Task.Run(() =>
                {
                    if (uniInfoLocal.ws == null || uniInfoLocal.ws.State != WebSocketState.Open)
                    {
                        return;
                    }

                    WebSocketCommand rsp = new WebSocketCommand();
                    rsp.iCmdType = (Int32)EWebSocketCommandType.EWSCmd_VerifyZenterixTokenReq;

                    UserId.lUid = uid;
                    UserId.sToken = token;
                    WSVerifyZenterixTokenReq req = new WSVerifyZenterixTokenReq();
                    req.tId = UserId;
                    if (!bAudience)
                    {
                        req.tId.iTokenType = 1;

                    }


                    JceOutputStream os = new JceOutputStream();
                    // The request is serialized first and becomes the payload of the outer
                    // WebSocketCommand, which is serialized again for sending.
                    req.WriteTo(os);

                    rsp.vData = new List<byte>(os.toByteArray());

                    JceOutputStream rspStream = new JceOutputStream();
                    rsp.WriteTo(rspStream);

                    uniInfoLocal.ws?.Send(rspStream.toByteArray(), 0, rspStream.toByteArray().Length);
                });

            }
            catch { }

        }
        #endregion

    }

}
