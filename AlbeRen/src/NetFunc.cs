/*
 * Sends a request through WupHelper.GetAsync and retries whenever the result is null, making at
 * most three attempts per call: first with the flag argument true and 3000, then false and 3000,
 * then true and 20000. The generic overload also passes a servant and a function name, while the
 * byte-array overload sends raw bytes.
 */
using RensaNia;
using TelriTia;
using System;
using System.Threading.Tasks;
using Wup;

namespace AlbeRen
{
    internal class ReqSemaphoreItem
    {
        public System.Threading.Semaphore reqSignal { get; set; }
        public UniPacket Packet { get; set; }
        public byte[] data { get; set; }
    }

    internal static class NetFunc
    {
        /// <summary>
        /// servant defaults to "liveui" when the caller omits it. If all three attempts return
        /// null, the method returns null.
        /// </summary>
        public static async Task<Rsp> PacketHttpSend<Req, Rsp>(Req req, string function, string servant = "liveui")
        {
            Rsp rsp = default(Rsp);
            rsp = await WupHelper.GetAsync<Req, Rsp>(req, servant, function, true, 3000, false);
            if (rsp == null)
            {
                rsp = await WupHelper.GetAsync<Req, Rsp>(req, servant, function, false, 3000, false);
            }
            if (rsp == null)
            {
                // Reached only when both earlier attempts returned null.
                rsp = await WupHelper.GetAsync<Req, Rsp>(req, servant, function, true, 20000, false);
            }
            return rsp;
        }

        public static async Task<byte[]> PacketHttpSend(byte[] req)
        {
            byte[] rsp = null;
            rsp = await WupHelper.GetAsync(req, true, 3000, false);
            if (rsp == null)
            {
                rsp = await WupHelper.GetAsync(req, false, 3000, false);
            }
            if (rsp == null)
            {
                rsp = await WupHelper.GetAsync(req, true, 20000, false);
            }
            return rsp;
        }
    }
}
