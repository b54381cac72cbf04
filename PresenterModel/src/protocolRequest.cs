/*
 * Requests the game category list through the web socket service. Each request carries the MD5
 * returned by the previous response.
 */
using ZENTERIX;
using System.Threading.Tasks;

namespace PresenterModel
{
    class protocolRequest
    {
        #region 游戏名字
        public static async Task<GetGameNameInfoRsp> GetGameNameInfo()
        {
            GetGameNameInfoRsp rsp = null;
            {
                GetGameNameInfoReq req = new GetGameNameInfoReq();
                WpfNetService.WebSocketService.FillReqData(req);
                req.sMd5 = getGameNameInfoMd5;
                rsp = await WpfNetService.WebSocketService.Instance().ReqDataAsync<GetGameNameInfoReq, GetGameNameInfoRsp>(req, "getGameInfo", false, "liveui");
                if (rsp != null)
                {
                    getGameNameInfoMd5 = rsp.sMd5;
                }
            }
            return rsp;
        }
        /// <summary>
        /// This value is shared across calls and starts empty, so the first request sends an empty
        /// MD5. A null response keeps the old value.
        /// </summary>
        static string getGameNameInfoMd5 = "";
        #endregion
    }
}
