using RensaNia;

namespace AlbeRen
{
    /// <summary>
    /// Selects the transport per request; When_Any finishes on the first answer, When_All waits for
    /// both protocols.
    /// </summary>
    internal enum ReqType
    {
        /// <summary>
        /// HTTP协议
        /// </summary>
        HTTP_ONLY,
        /// <summary>
        /// WebSocket协议
        /// </summary>
        WS_ONLY,
        /// <summary>
        /// 双协议，等待任意协议返回
        /// </summary>
        When_Any,
        /// <summary>
        /// 双协议，等待全部返回
        /// </summary>
        When_All,
    }
}
