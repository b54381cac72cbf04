/*
 * Defines JCE message bodies for chat traffic: pushed notices, the request and response for
 * sending a message, and the requests and responses for dynamic configuration and the user
 * profile. Most classes share one pattern. Private fields sit behind plain properties; WriteTo
 * writes each field under a fixed tag; ReadFrom reads the same tags back, using the current values
 * as fallbacks; and Display renders indented text. Structs nest by composition: MessageNotice
 * holds a BulletFormat, a SenderInfo and a list of DecorationInfo entries, and NobleInfo is
 * embedded by both NobleNotice and VipEnterBanner. Three classes write and read no fields at all.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Push 1400 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class MessageNotice : JceStruct
    {
        private int _iShowMode;
        private string _sContent = "";
        private BulletFormat _tBulletFormat = new BulletFormat();
        private SenderInfo _tUserInfo = new SenderInfo();
        /// <summary>
        /// Starts as an empty list, so WriteTo and Display receive a list rather than null for a
        /// notice built without decorations. ReadFrom may replace this instance with whatever list
        /// the stream returns.
        /// </summary>
        private List<DecorationInfo> _vDecorationPrefix = new List<DecorationInfo>();

        public int iShowMode { get { return this._iShowMode; } set { this._iShowMode = value; } }
        public string sContent { get { return this._sContent; } set { this._sContent = value; } }
        public BulletFormat tBulletFormat { get { return this._tBulletFormat; } set { this._tBulletFormat = value; } }
        public SenderInfo tUserInfo { get { return this._tUserInfo; } set { this._tUserInfo = value; } }
        public List<DecorationInfo> vDecorationPrefix { get { return this._vDecorationPrefix; } set { this._vDecorationPrefix = value; } }

        /// <summary>
        /// Writes the two scalars, then the two nested structs and the list, under tags 0 to 4.
        /// Each nested struct is written through its own WriteTo inside this one, so changing a tag
        /// in SenderInfo or BulletFormat changes the bytes of every MessageNotice.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iShowMode, 0);
            _os.Write(sContent, 1, false);
            _os.Write(tBulletFormat, 2);
            _os.Write(tUserInfo, 3);
            _os.Write(vDecorationPrefix, 4);
        }

        /// <summary>
        /// The reads for reference types are cast back to their field types. For tag 4 the cast is
        /// to List&lt;DecorationInfo&gt;, so if the stream yields anything else the cast throws
        /// InvalidCastException.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iShowMode = _is.Read(iShowMode, 0, false);
            sContent = _is.Read(sContent, 1, false);
            tBulletFormat = (BulletFormat)_is.Read(tBulletFormat, 2, false);
            tUserInfo = (SenderInfo)_is.Read(tUserInfo, 3, false);
            vDecorationPrefix = (List<DecorationInfo>)_is.Read(vDecorationPrefix, 4, false);
        }

        /// <summary>
        /// Each nested struct prints as a blank label line followed by its own fields one level
        /// deeper, and that nested part is skipped when the struct is null. The decoration list is
        /// handed whole to JceDisplayer.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iShowMode, "iShowMode");
            _ds.Display(this.sContent, "sContent");
            _ds.Display("", "tBulletFormat");
            this.tBulletFormat?.Display(_os, _level + 1);
            _ds.Display("", "tUserInfo");
            this.tUserInfo?.Display(_os, _level + 1);
            _ds.Display(this.vDecorationPrefix, "vDecorationPrefix");
        }
    }

    /// <summary>
    /// Nested in MessageNotice.tUserInfo.
    /// </summary>
    public sealed class SenderInfo : JceStruct
    {
        private string _sNickName = "";
        private long _lUid;
        private long _lImid;

        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public long lImid { get { return this._lImid; } set { this._lImid = value; } }

        /// <summary>
        /// Writes the nickname first under tag 0, then lUid and lImid as 64-bit values under tags 1
        /// and 2. MessageNotice embeds this struct under its own tag 3.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sNickName, 0, false);
            _os.Write(lUid, 1);
            _os.Write(lImid, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sNickName = _is.Read(sNickName, 0, false);
            lUid = _is.Read(lUid, 1, false);
            lImid = _is.Read(lImid, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sNickName, "sNickName");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.lImid, "lImid");
        }
    }

    /// <summary>
    /// Nested in MessageNotice.tBulletFormat.
    /// </summary>
    public sealed class BulletFormat : JceStruct
    {
        private int _iFontColor;

        public int iFontColor { get { return this._iFontColor; } set { this._iFontColor = value; } }

        /// <summary>
        /// A single int under tag 0. iFontColor is written as the raw int, with no packing or
        /// conversion done here.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iFontColor, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iFontColor = _is.Read(iFontColor, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iFontColor, "iFontColor");
        }
    }

    /// <summary>
    /// Nested in MessageNotice.vDecorationPrefix.
    /// </summary>
    public sealed class DecorationInfo : JceStruct
    {
        private int _iAppId;
        /// <summary>
        /// Holds opaque bytes that nothing in this class interprets. The summaries of BadgeInfo,
        /// GuardInfo, GetUserTypeRsp and NobleBase name the iAppId whose bytes each one stands for.
        /// </summary>
        private List<byte> _vData = new List<byte>();

        public int iAppId { get { return this._iAppId; } set { this._iAppId = value; } }
        public List<byte> vData { get { return this._vData; } set { this._vData = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iAppId, 0);
            // The payload goes under tag 1, after iAppId under tag 0, and is written as the raw
            // list of bytes.
            _os.Write(vData, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iAppId = _is.Read(iAppId, 0, false);
            vData = (List<byte>)_is.Read(vData, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iAppId, "iAppId");
            _ds.Display(this.vData, "vData");
        }
    }

    /// <summary>
    /// DecorationInfo.vData of iAppId 10400.
    /// </summary>
    public sealed class BadgeInfo : JceStruct
    {
        /// <summary>
        /// Writes nothing, so an instance serializes to a struct with no fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads nothing and has no properties, so decoding produces an instance that carries no
        /// values.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// DecorationInfo.vData of iAppId 10300.
    /// </summary>
    public sealed class GuardInfo : JceStruct
    {
        /// <summary>
        /// Writes nothing, so an instance serializes with no fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads nothing, and the class has no properties that could hold a value.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// DecorationInfo.vData of iAppId 10100.
    /// </summary>
    public sealed class GetUserTypeRsp : JceStruct
    {
        private int _iType;

        public int iType { get { return this._iType; } set { this._iType = value; } }

        /// <summary>
        /// A single int under tag 0. A payload that lacks tag 0 leaves iType at 0 on a new
        /// instance.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iType, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iType = _is.Read(iType, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iType, "iType");
        }
    }

    /// <summary>
    /// DecorationInfo.vData of iAppId 10200; response of NoblePrivServer.getNobleInfo.
    /// </summary>
    public sealed class NobleBase : JceStruct
    {
        private int _iLevel;

        public int iLevel { get { return this._iLevel; } set { this._iLevel = value; } }

        /// <summary>
        /// A single int under tag 0. According to its summary, this same struct decodes both a
        /// decoration payload and the getNobleInfo response, so both depend on iLevel staying at
        /// tag 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iLevel, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iLevel = _is.Read(iLevel, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iLevel, "iLevel");
        }
    }

    /// <summary>
    /// Nested in NobleNotice.tNobleInfo, VipEnterBanner.tNobleInfo.
    /// </summary>
    public sealed class NobleInfo : JceStruct
    {
        private long _lTid;
        private long _lSid;
        private int _iNoblePet;

        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public int iNoblePet { get { return this._iNoblePet; } set { this._iNoblePet = value; } }

        /// <summary>
        /// Writes lTid and then lSid as 64-bit values under tags 0 and 1, and iNoblePet under tag
        /// 2. NobleNotice and VipEnterBanner both embed this class, so a tag change here alters
        /// both pushes.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lTid, 0);
            _os.Write(lSid, 1);
            _os.Write(iNoblePet, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lTid = _is.Read(lTid, 0, false);
            lSid = _is.Read(lSid, 1, false);
            iNoblePet = _is.Read(iNoblePet, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.iNoblePet, "iNoblePet");
        }
    }

    /// <summary>
    /// Push 1001 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class NobleNotice : JceStruct
    {
        private NobleInfo _tNobleInfo = new NobleInfo();

        public NobleInfo tNobleInfo { get { return this._tNobleInfo; } set { this._tNobleInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tNobleInfo, 0);
        }

        /// <summary>
        /// The whole payload is one nested NobleInfo under tag 0. If the tag is absent, the empty
        /// NobleInfo created at construction is kept rather than null.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tNobleInfo = (NobleInfo)_is.Read(tNobleInfo, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tNobleInfo");
            this.tNobleInfo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Push 6110 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class VipEnterBanner : JceStruct
    {
        private string _sNickName = "";
        private NobleInfo _tNobleInfo = new NobleInfo();

        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }
        public NobleInfo tNobleInfo { get { return this._tNobleInfo; } set { this._tNobleInfo = value; } }

        /// <summary>
        /// Unlike NobleNotice, this class puts NobleInfo under tag 1, after the nickname at tag 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sNickName, 0, false);
            _os.Write(tNobleInfo, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sNickName = _is.Read(sNickName, 0, false);
            tNobleInfo = (NobleInfo)_is.Read(tNobleInfo, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sNickName, "sNickName");
            _ds.Display("", "tNobleInfo");
            this.tNobleInfo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Request of liveui.sendMessage.
    /// </summary>
    public sealed class SendMessageReq : JceStruct
    {
        private UserId _tUserId = new UserId();
        private int _iShowMode;
        private long _lSid;
        private long _lTid;
        private string _sContent = "";

        public UserId tUserId { get { return this._tUserId; } set { this._tUserId = value; } }
        public int iShowMode { get { return this._iShowMode; } set { this._iShowMode = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public string sContent { get { return this._sContent; } set { this._sContent = value; } }

        /// <summary>
        /// The user identity goes first under tag 0, as in the other requests, though the property
        /// here is named tUserId. lSid comes before lTid under tags 2 and 3, and the message text
        /// comes last under tag 4.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserId, 0);
            _os.Write(iShowMode, 1);
            _os.Write(lSid, 2);
            _os.Write(lTid, 3);
            _os.Write(sContent, 4, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tUserId = (UserId)_is.Read(tUserId, 0, false);
            iShowMode = _is.Read(iShowMode, 1, false);
            lSid = _is.Read(lSid, 2, false);
            lTid = _is.Read(lTid, 3, false);
            sContent = _is.Read(sContent, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserId");
            this.tUserId?.Display(_os, _level + 1);
            _ds.Display(this.iShowMode, "iShowMode");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.sContent, "sContent");
        }
    }

    /// <summary>
    /// Response of liveui.sendMessage.
    /// </summary>
    public sealed class SendMessageRsp : JceStruct
    {
        private int _iStatus;

        public int iStatus { get { return this._iStatus; } set { this._iStatus = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iStatus, 0);
        }

        /// <summary>
        /// A response without tag 0 leaves iStatus at its current value, which is 0 on a new
        /// instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iStatus = _is.Read(iStatus, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iStatus, "iStatus");
        }
    }

    /// <summary>
    /// Request of mobileui.getDynamicConfig.
    /// </summary>
    public sealed class GetDynamicConfigReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// Starts empty, so a request with no parameters still writes a map rather than null under
        /// tag 1.
        /// </summary>
        private Dictionary<string, string> _mpParams = new Dictionary<string, string>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Dictionary<string, string> mpParams { get { return this._mpParams; } set { this._mpParams = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(mpParams, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            // The map read is cast back to Dictionary<string, string>. If the stream yields a map
            // with other key or value types, the cast throws InvalidCastException.
            mpParams = (Dictionary<string, string>)_is.Read(mpParams, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            // string.Join joins the map's KeyValuePair entries through their ToString. A map {a:
            // 1, b: 2} therefore prints as "[a, 1],[b, 2]", an empty map prints an empty value,
            // and a null map makes string.Join throw ArgumentNullException.
            _ds.Display(string.Join(",", this.mpParams), "mpParams");
        }
    }

    /// <summary>
    /// Response of mobileui.getDynamicConfig.
    /// </summary>
    public sealed class GetDynamicConfigRsp : JceStruct
    {
        private Dictionary<string, string> _mpConfig = new Dictionary<string, string>();

        public Dictionary<string, string> mpConfig { get { return this._mpConfig; } set { this._mpConfig = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(mpConfig, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The response holds only the map, under tag 0. A missing tag keeps the current map,
            // which is the empty one on a new instance.
            mpConfig = (Dictionary<string, string>)_is.Read(mpConfig, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // Uses the same KeyValuePair rendering as mpParams in GetDynamicConfigReq; a single
            // entry with key k and value v shows as "[k, v]".
            _ds.Display(string.Join(",", this.mpConfig), "mpConfig");
        }
    }

    /// <summary>
    /// Request of mobileui.setUserProfile.
    /// </summary>
    public sealed class SetUserProfileReq : JceStruct
    {
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        /// <summary>
        /// Only the user identity is sent, under tag 0, because the class has no other fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of mobileui.setUserProfile.
    /// </summary>
    public sealed class SetUserProfileRsp : JceStruct
    {
        /// <summary>
        /// The response body has no fields, so writing emits nothing and reading stores nothing.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }
}
