/*
 * Builds push-stream names and the compressed verification strings that go with them.
 * makeupStreamName joins channel ids, a transformed uid, an addon id, a seconds-since-epoch
 * timestamp and an index with dashes, and keeps the timestamp in a static field so later calls can
 * reuse it. makeupVerifyCode joins the live parameters into a query string, deflates it through
 * compress, and returns the result Base64- and URL-encoded. makeupFullVerifyCode chains the two
 * and appends transcode, ticket-version and, optionally, an extra address parameter.
 */
using zlib;
using System;
using System.Text;

namespace PresenterModel
{
    class LiveStreamCode
    {
        /// <summary>
        /// Last timestamp put into a stream name, shared by every caller of makeupStreamName; zero
        /// means none has been taken yet.
        /// </summary>
        private static long _streamTimeStamp = (long)0;

        /// <summary>
        /// With newPublish false the stored timestamp is reused, so repeated calls differ only by
        /// their ids and index. Example: channelId 100, subChannelId 1, uid 5, index 1, ts 42 gives
        /// "100-1-4294967296-123466-10057-A-42-1".
        /// </summary>
        public static string makeupStreamName(long uid, long channelId, long subChannelId,
            int index, bool newPublish
            , int addonId = 10057)
        {
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1, 00, 00, 00);
            long ts;
            if (newPublish)
            {
                ts = Convert.ToInt64(span.TotalSeconds);              
            }
            else
            {
                ts = _streamTimeStamp;
            }

            // On a first call with newPublish false the field is still zero, so the current time
            // is taken instead.
            if (ts == 0)
            {
                ts = Convert.ToInt64(span.TotalSeconds);
            }
            // Stored even when newly taken, so the next non-new call repeats this timestamp.
            _streamTimeStamp = ts;

            String streamName;
            // Only the local copy changes; the caller's uid is untouched.
            uid = uid * 2 + 123456;
            long tmpSubChannelId = (subChannelId << 32);
            streamName = channelId.ToString() + "-" 
                + subChannelId.ToString() + "-"
                + tmpSubChannelId.ToString() + "-"+uid.ToString() +"-" + addonId.ToString()+"-A-" + ts.ToString() + "-" + index.ToString();
            return streamName;
        }

        /// <summary>
        /// Single-shot deflate of sourceLen bytes from source into dest. On success destLen is
        /// overwritten with the compressed byte count and the deflateEnd result is returned. Once
        /// deflateInit has succeeded, the stream is ended on every path.
        /// </summary>
        public static int compress(ref byte[] dest, ref int destLen, byte[] source, int sourceLen, int level = zlibConst.Z_DEFAULT_COMPRESSION)
        {
            ZStream stream = new ZStream();
            int err;

            stream.next_in = source;
            stream.avail_in = sourceLen;
            stream.next_out = dest;
            stream.avail_out = destLen;
            if (stream.avail_out != destLen)
            {
                return zlibConst.Z_BUF_ERROR;
            }

            err = stream.deflateInit(level);
            if (err != zlibConst.Z_OK)
            {
                return err;
            }

            // Z_FINISH asks for all input in one call. Z_OK here means output space ran out before
            // the end, so it is reported as Z_BUF_ERROR.
            err = stream.deflate(zlibConst.Z_FINISH);
            if (err != zlibConst.Z_STREAM_END)
            {
                stream.deflateEnd();
                return err == zlibConst.Z_OK ? zlibConst.Z_BUF_ERROR : err;
            }
            destLen = (int)stream.total_out;

            err = stream.deflateEnd();
            return err;
        }

        /// <summary>
        /// Keys are joined in a fixed order and values are not URL-escaped before compression;
        /// bizType defaults to 0.
        /// </summary>
        public static String makeupVerifyCode(String ticket, String streamName, long liveId, long uid, long channelId, long subChannelId, int addonId = 10057, int bizType = 0)
        {
            //生带拼接数据
            String v = "liveid=" + liveId.ToString(); // 直播ID
            v += "&uid=" + uid.ToString();  // 主播UID
            v += "&cid=" + channelId.ToString(); // 顶级频道ID
            v += "&scid=" + subChannelId.ToString();  // 子频道ID
            v += "&appid=" + addonId.ToString();  // 应用ID
            v += "&streamname=" + streamName; // 流名称
            v += "&ticket=" + ticket; // 直播ticket
            v += "&zenterix_ticket=1";  // ticket版本
            String tmp = "&biztype=" + bizType.ToString(); // 1=goPK 0=普通直播
            v += tmp;

            //压缩数据,
            byte[] data = Encoding.ASCII.GetBytes(v);
            int inlen = data.Length;
            // Twice the input plus 1024 bytes leaves deflate more room than a short ASCII string
            // needs; a 200-byte query gets a 1424-byte buffer.
            byte[] outbuf = new byte[inlen * 2 + 1024];
            int outlen = outbuf.Length;

            compress(ref outbuf, ref outlen, data, inlen); //compress
            //base64编码
            return System.Web.HttpUtility.UrlEncode(Convert.ToBase64String(outbuf, 0, outlen), System.Text.Encoding.UTF8);

        }

        /// <summary>
        /// Result shape is
        /// "&lt;streamName&gt;?streamcode=&lt;code&gt;&amp;transcode=X&amp;zenterix_ticket=1", with
        /// the extra address appended when streamType is 1. An empty code yields "".
        /// </summary>
        public static string makeupFullVerifyCode(string ticket,
            long liveId,
            long uid,
            long channelId
            , long subChannelId
            , long isPublishSupportMultiStream
            , int streamType
            , int index = 1
            , bool newPublish = false
            , int addonId = 10057)
        {
            string streamName = makeupStreamName(uid, channelId, subChannelId,
             index, newPublish
            , addonId);
            //生成code
            String code = makeupVerifyCode(ticket, streamName, liveId, uid, channelId, subChannelId, addonId);
            if (code.Length == 0)
            {
                return "";
            }
            string streamCode = streamName + "?streamcode=" + code;
            // Only the exact value 1 selects transcode=0; any other value, including 0, selects
            // transcode=1.
            if (isPublishSupportMultiStream != 1)
            {
                streamCode += "&transcode=1";
            }
            else {
                streamCode += "&transcode=0";
            }
            streamCode += "&zenterix_ticket=1";

            // 如果支持yycdn,添加yycdn其实地址,媒体服务器会统计数据
            if (streamType == 1)
            {
                // The address is built from channel id, sub-channel id, addon id and uid, and
                // appended unescaped, so its own "?uid=" ends up inside the outer query string.
                string yycdnurl = "http://hls.cdn.example/";
                yycdnurl += channelId.ToString();
                yycdnurl += "_";
                yycdnurl += subChannelId.ToString();
                yycdnurl += "_";
                yycdnurl += addonId.ToString();
                yycdnurl += ".rtmp?uid=";
                yycdnurl += uid.ToString();
                streamCode += "&yycdnurl="+yycdnurl;
            }

            return streamCode;
        }

    }
}
