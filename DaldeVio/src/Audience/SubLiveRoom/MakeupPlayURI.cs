/*
 * Builds FLV playback URLs in two ways. The synchronous builder formats one from a rate, two room
 * ids and an app id chosen by rate, source type and test mode. The async builder first asks the
 * server for a CDN token and then assembles the URL from the reply.
 */
using ZENTERIX;
using System;
using System.Threading.Tasks;

namespace DaldeVio.Audience.SubLiveRoom
{
    class MakeupPlayURI
    {
        public static string MakeupYYURI(int iRate,long lGameId, long lTid, long lSub,int sourceType=0)
        {
            System.Int64 appId = 10057;
            // Each of these three rates picks its own app id and is reset to 0, so no bitrate
            // suffix is added. Otherwise, source type 2 picks a different id.
            if (iRate == 4500)
            {
                appId = 22006;
                iRate = 0;
            }
            else if (iRate == 6500)
            {
                appId = 22007;
                iRate = 0;
            }
            else if (iRate == 8500)
            {
                appId = 22008;
                iRate = 0;
            }
            else if (sourceType == 2)
            {
                appId = 10507;
            }
            else
            {
                if (lGameId == 2165)
                {
                    appId = 10057;
                }
            }

            // Test mode overrides every app id chosen above.
            if (RensaNia.RensaNiaServer.Instance().IsTest)
            {
                appId = 10060;
            }

            string strDefinition = (iRate < 1000 && iRate > 0) ? "0" : "";
            // Example: iRate 500, lTid 1, lSub 2 and appId 10057 give
            // "1_2_100570500.flv?uuid=0&appid=100570500", and rate 0 leaves both suffixes empty.
            string strBitrate = (iRate == 0) ? "" : iRate.ToString();
            return string.Format("http://hls.stream.example/{0}_{1}_{4}{2}{3}.flv?uuid=0&appid={4}{2}{3}", lTid, lSub, strDefinition, strBitrate, appId);
        }

        public static async Task<string> MakeupWSAsync(Int32 rate,Int64 uid, string streamname, string flvurl)
        {
            try
            {
                GetCdnTokenReq req = new GetCdnTokenReq();
                // Rate 0 requests the bare stream name; rate 2000 requests "name_2000".
                string strBitrate = (rate == 0) ? "" : "_" + rate.ToString();
                req.stream_name = streamname + strBitrate;
                req.cdn_type = "WS";
                var r = CenterUtility.ClientNet.ReqDataAsync<GetCdnTokenReq, GetCdnTokenRsp>(req, "getCdnTokenInfo", true, "liveui");
                var rsp = await r;
                return string.Format("{0}/{1}.flv?{2}&uuid={3}", flvurl, rsp.stream_name, rsp.flv_anti_code, uid);
            }
            catch 
            {
            }
            // Reached only after the request or formatting threw, including on a null reply, so
            // callers get an empty string instead of an exception.
            return "";
        }
    }
}
