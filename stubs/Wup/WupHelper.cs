// Stand-in for the outside WUP library (namespace Wup): the HTTP fallback. A UniPacket is posted to the
// address of the setting WupHttpUrl (App.config appSettings) and its reply decoded.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Wup.Jce;

namespace Wup
{
    public static class WupHelper
    {
        private static int _requestId;

        /// <summary>Where requests are posted; the setting WupHttpUrl, else the stand-in server on this machine.</summary>
        public static string Url { get; set; } = ConfigurationManager.AppSettings["WupHttpUrl"] ?? "http://127.0.0.1:16259/";

        public static async Task<TRsp> GetAsync<TReq, TRsp>(TReq req, string servant, string func, bool newVersion, int timeoutMs, bool compress = false)
        {
            var packet = new UniPacket
            {
                RequestId = Interlocked.Increment(ref _requestId),
                ServantName = servant,
                FuncName = func,
                Version = newVersion ? 3 : 2,
            };
            packet.Put("tReq", req);
            UniPacket rsp = await GetAsync(packet, newVersion, timeoutMs);
            if (rsp == null || rsp.Get<int>(UniPacket.ReturnCodeName, -1) < 0)
            {
                return default(TRsp);
            }
            try
            {
                return rsp.Get<TRsp>("tRsp", default(TRsp));
            }
            catch (Exception)
            {
                return default(TRsp);
            }
        }

        public static async Task<UniPacket> GetAsync(UniPacket req, bool newVersion, int timeoutMs)
        {
            req.Version = newVersion ? 3 : 2;
            byte[] data = await GetAsync(req.Encode(), newVersion, timeoutMs, false);
            if (data == null)
            {
                return null;
            }
            try
            {
                var rsp = new UniPacket();
                rsp.Decode(data, 0);
                return rsp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Posts an encoded packet; null when the server can't be reached or answers with an error.</summary>
        public static async Task<byte[]> GetAsync(byte[] req, bool newVersion, int timeoutMs, bool compress)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeoutMs) })
                using (var content = new ByteArrayContent(req))
                {
                    HttpResponseMessage rsp = await client.PostAsync(Url, content).ConfigureAwait(false);
                    if (!rsp.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    return await rsp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Decodes a struct carried as bytes (e.g. DecorationInfo.vData); false when it does not decode.</summary>
        public static bool ReadJceStruct(JceStruct target, List<byte> data)
        {
            try
            {
                target.ReadFrom(new JceInputStream(data.ToArray()));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
