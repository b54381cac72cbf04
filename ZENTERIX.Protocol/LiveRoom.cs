/*
 * Defines the serializable request, response and push-payload structures for live-room queries,
 * CDN tokens, multi-presenter link sessions, user events and heartbeats, each as a Jce struct.
 * Every type follows one pattern: private fields with public properties, WriteTo emitting each
 * field under a fixed numeric tag, ReadFrom decoding the same tags in the same ascending order,
 * and (for most types) Display printing a labelled dump through JceDisplayer. Several types nest
 * others: GetLivingInfoRsp embeds BeginLiveNotice and StreamSettingNotice, BeginLiveNotice holds
 * lists of StreamInfo and MultiStreamInfo, and two link-session types hold lists of
 * LMPresenterInfo. The tag numbers are the contract with the peer, so WriteTo and ReadFrom of a
 * type must stay in step.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.getLivingInfo.
    /// </summary>
    public sealed class GetLivingInfoReq : JceStruct
    {
        /// <summary>
        /// Starts as a fresh UserId, so a request built without setting tId still has a nested
        /// struct to encode at tag 0.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lPresenterUid;
        private long _lSubSid;
        private long _lTopSid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public long lTopSid { get { return this._lTopSid; } set { this._lTopSid = value; } }

        /// <summary>
        /// Writes the four fields under tags 0 to 3 in ascending order; the nested UserId is
        /// written as an embedded struct whose own tags start again at 0 inside it. Changing a tag
        /// number here without changing ReadFrom and the peer alters the encoding.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lPresenterUid, 1);
            _os.Write(lSubSid, 2);
            _os.Write(lTopSid, 3);
        }

        /// <summary>
        /// Reads tags 0 to 3 in the same ascending order WriteTo used, with false marking each tag
        /// as optional. Scalars pass in their current value as the fallback, so if the input
        /// carries only tags 0 and 3, lPresenterUid and lSubSid keep what they held (0 on a new
        /// instance). The UserId result needs a cast because Read hands back the struct through its
        /// general type.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lPresenterUid = _is.Read(lPresenterUid, 1, false);
            lSubSid = _is.Read(lSubSid, 2, false);
            lTopSid = _is.Read(lTopSid, 3, false);
        }

        /// <summary>
        /// Prints the nested UserId as a label with an empty value at the current level, then lets
        /// UserId print its own fields one level deeper; with _level 0 the label sits at level 0
        /// and its fields at level 1. The ?. call skips the nested body if tId has been set to
        /// null.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.lTopSid, "lTopSid");
        }
    }

    /// <summary>
    /// Response of liveui.getLivingInfo.
    /// </summary>
    public sealed class GetLivingInfoRsp : JceStruct
    {
        /// <summary>
        /// Encoded as an int at tag 0, not a boolean, so readers compare it numerically.
        /// </summary>
        private int _bIsLiving;
        /// <summary>
        /// The same BeginLiveNotice type is decoded on its own as a push payload; here it is
        /// embedded at tag 1 and read through that type's ReadFrom.
        /// </summary>
        private BeginLiveNotice _tNotice = new BeginLiveNotice();
        private StreamSettingNotice _tStreamSettingNotice = new StreamSettingNotice();

        public int bIsLiving { get { return this._bIsLiving; } set { this._bIsLiving = value; } }
        public BeginLiveNotice tNotice { get { return this._tNotice; } set { this._tNotice = value; } }
        public StreamSettingNotice tStreamSettingNotice { get { return this._tStreamSettingNotice; } set { this._tStreamSettingNotice = value; } }

        /// <summary>
        /// Tag 0 carries a scalar, while tags 1 and 2 carry embedded structs, each with its own tag
        /// space starting at 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(bIsLiving, 0);
            _os.Write(tNotice, 1);
            _os.Write(tStreamSettingNotice, 2);
        }

        /// <summary>
        /// Decodes tag 0 first, then the two embedded structs in tag order; each struct result is
        /// cast back to its concrete type before assignment.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            bIsLiving = _is.Read(bIsLiving, 0, false);
            tNotice = (BeginLiveNotice)_is.Read(tNotice, 1, false);
            tStreamSettingNotice = (StreamSettingNotice)_is.Read(tStreamSettingNotice, 2, false);
        }

        /// <summary>
        /// Scalars print inline; each nested struct prints as an empty-valued label followed by its
        /// own fields at _level + 1, skipped by ?. when the reference is null.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.bIsLiving, "bIsLiving");
            _ds.Display("", "tNotice");
            this.tNotice?.Display(_os, _level + 1);
            _ds.Display("", "tStreamSettingNotice");
            this.tStreamSettingNotice?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Push 8000 (WSPushMessage.sMsg); nested in GetLivingInfoRsp.tNotice.
    /// </summary>
    public sealed class BeginLiveNotice : JceStruct
    {
        private int _iGameId;
        private int _iPCDefaultBitRate;
        private long _lAttendeeCount;
        private long _lLiveId;
        private long _lPresenterUid;
        private long _lYYId;
        private string _sAvatarUrl = "";
        private string _sGameName = "";
        private string _sLiveDesc = "";
        private string _sNick = "";
        /// <summary>
        /// The three lists start empty, so a new notice has list instances to write even when no
        /// entries are added.
        /// </summary>
        private List<string> _vCdnList = new List<string>();
        private List<MultiStreamInfo> _vMultiStreamInfo = new List<MultiStreamInfo>();
        private List<StreamInfo> _vStreamInfo = new List<StreamInfo>();

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public int iPCDefaultBitRate { get { return this._iPCDefaultBitRate; } set { this._iPCDefaultBitRate = value; } }
        public long lAttendeeCount { get { return this._lAttendeeCount; } set { this._lAttendeeCount = value; } }
        public long lLiveId { get { return this._lLiveId; } set { this._lLiveId = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lYYId { get { return this._lYYId; } set { this._lYYId = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public string sGameName { get { return this._sGameName; } set { this._sGameName = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }
        public string sNick { get { return this._sNick; } set { this._sNick = value; } }
        public List<string> vCdnList { get { return this._vCdnList; } set { this._vCdnList = value; } }
        public List<MultiStreamInfo> vMultiStreamInfo { get { return this._vMultiStreamInfo; } set { this._vMultiStreamInfo = value; } }
        public List<StreamInfo> vStreamInfo { get { return this._vStreamInfo; } set { this._vStreamInfo = value; } }

        /// <summary>
        /// Writes thirteen fields at tags 0 to 12: the int and long scalars at 0 to 5, the four
        /// strings at 6 to 9 and the three lists at 10 to 12. ReadFrom must use the same tag for
        /// each field, and a new field needs an unused tag written and read in both methods.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(iPCDefaultBitRate, 1);
            _os.Write(lAttendeeCount, 2);
            _os.Write(lLiveId, 3);
            _os.Write(lPresenterUid, 4);
            _os.Write(lYYId, 5);
            _os.Write(sAvatarUrl, 6, false);
            _os.Write(sGameName, 7, false);
            _os.Write(sLiveDesc, 8, false);
            _os.Write(sNick, 9, false);
            _os.Write(vCdnList, 10);
            _os.Write(vMultiStreamInfo, 11);
            _os.Write(vStreamInfo, 12);
        }

        /// <summary>
        /// Reads tags 0 to 12 in ascending order, matching WriteTo; with false each tag is
        /// optional, so scalars and strings keep their current values when their tag is absent. The
        /// list reads are cast back to their concrete List types, and their elements are decoded
        /// through StreamInfo and MultiStreamInfo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            iPCDefaultBitRate = _is.Read(iPCDefaultBitRate, 1, false);
            lAttendeeCount = _is.Read(lAttendeeCount, 2, false);
            lLiveId = _is.Read(lLiveId, 3, false);
            lPresenterUid = _is.Read(lPresenterUid, 4, false);
            lYYId = _is.Read(lYYId, 5, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 6, false);
            sGameName = _is.Read(sGameName, 7, false);
            sLiveDesc = _is.Read(sLiveDesc, 8, false);
            sNick = _is.Read(sNick, 9, false);
            vCdnList = (List<string>)_is.Read(vCdnList, 10, false);
            vMultiStreamInfo = (List<MultiStreamInfo>)_is.Read(vMultiStreamInfo, 11, false);
            vStreamInfo = (List<StreamInfo>)_is.Read(vStreamInfo, 12, false);
        }

        /// <summary>
        /// Prints every field in tag order; the three lists are passed whole to JceDisplayer rather
        /// than iterated here, unlike nested single structs elsewhere in this file.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.iPCDefaultBitRate, "iPCDefaultBitRate");
            _ds.Display(this.lAttendeeCount, "lAttendeeCount");
            _ds.Display(this.lLiveId, "lLiveId");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lYYId, "lYYId");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.sGameName, "sGameName");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
            _ds.Display(this.sNick, "sNick");
            _ds.Display(this.vCdnList, "vCdnList");
            _ds.Display(this.vMultiStreamInfo, "vMultiStreamInfo");
            _ds.Display(this.vStreamInfo, "vStreamInfo");
        }
    }

    /// <summary>
    /// Nested in BeginLiveNotice.vStreamInfo.
    /// </summary>
    public sealed class StreamInfo : JceStruct
    {
        private int _iPCPriorityRate;
        private long _lPresenterUid;
        private string _sCdnType = "";
        private string _sFlvUrl = "";
        private string _sStreamName = "";

        public int iPCPriorityRate { get { return this._iPCPriorityRate; } set { this._iPCPriorityRate = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public string sCdnType { get { return this._sCdnType; } set { this._sCdnType = value; } }
        public string sFlvUrl { get { return this._sFlvUrl; } set { this._sFlvUrl = value; } }
        public string sStreamName { get { return this._sStreamName; } set { this._sStreamName = value; } }

        /// <summary>
        /// Writes the int at tag 0, the long at tag 1 and the three strings at tags 2 to 4; these
        /// tags are local to StreamInfo and independent of the tags BeginLiveNotice uses for its
        /// list.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iPCPriorityRate, 0);
            _os.Write(lPresenterUid, 1);
            _os.Write(sCdnType, 2, false);
            _os.Write(sFlvUrl, 3, false);
            _os.Write(sStreamName, 4, false);
        }

        /// <summary>
        /// Mirrors WriteTo tag for tag; each list element in BeginLiveNotice.vStreamInfo is filled
        /// through this method.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iPCPriorityRate = _is.Read(iPCPriorityRate, 0, false);
            lPresenterUid = _is.Read(lPresenterUid, 1, false);
            sCdnType = _is.Read(sCdnType, 2, false);
            sFlvUrl = _is.Read(sFlvUrl, 3, false);
            sStreamName = _is.Read(sStreamName, 4, false);
        }

        /// <summary>
        /// Prints the five fields in tag order at the level supplied by the enclosing display.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iPCPriorityRate, "iPCPriorityRate");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.sCdnType, "sCdnType");
            _ds.Display(this.sFlvUrl, "sFlvUrl");
            _ds.Display(this.sStreamName, "sStreamName");
        }
    }

    /// <summary>
    /// Nested in BeginLiveNotice.vMultiStreamInfo.
    /// </summary>
    public sealed class MultiStreamInfo : JceStruct
    {
        private int _iBitRate;
        private int _iCodecType;
        private string _sDisplayName = "";

        public int iBitRate { get { return this._iBitRate; } set { this._iBitRate = value; } }
        public int iCodecType { get { return this._iCodecType; } set { this._iCodecType = value; } }
        public string sDisplayName { get { return this._sDisplayName; } set { this._sDisplayName = value; } }

        /// <summary>
        /// Two ints at tags 0 and 1, then the display name string at tag 2.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iBitRate, 0);
            _os.Write(iCodecType, 1);
            _os.Write(sDisplayName, 2, false);
        }

        /// <summary>
        /// Reads tags 0 to 2 in ascending order, each optional, keeping the current value when a
        /// tag is absent.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iBitRate = _is.Read(iBitRate, 0, false);
            iCodecType = _is.Read(iCodecType, 1, false);
            sDisplayName = _is.Read(sDisplayName, 2, false);
        }

        /// <summary>
        /// Prints the three fields in tag order.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iBitRate, "iBitRate");
            _ds.Display(this.iCodecType, "iCodecType");
            _ds.Display(this.sDisplayName, "sDisplayName");
        }
    }

    /// <summary>
    /// Push 8002 (WSPushMessage.sMsg); nested in GetLivingInfoRsp.tStreamSettingNotice.
    /// </summary>
    public sealed class StreamSettingNotice : JceStruct
    {
        /// <summary>
        /// Carries the same two values as BeginLiveNotice.lPresenterUid and lLiveId, but at tags 0
        /// and 1 here instead of tags 4 and 3 there; tags are per struct, so the two payloads
        /// cannot be decoded with each other's type.
        /// </summary>
        private long _lPresenterUid;
        private long _lLiveId;

        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lLiveId { get { return this._lLiveId; } set { this._lLiveId = value; } }

        /// <summary>
        /// lPresenterUid goes at tag 0 and lLiveId at tag 1, the reverse of their field order in
        /// BeginLiveNotice.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lPresenterUid, 0);
            _os.Write(lLiveId, 1);
        }

        /// <summary>
        /// Reads the two longs in ascending tag order, each optional.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lPresenterUid = _is.Read(lPresenterUid, 0, false);
            lLiveId = _is.Read(lLiveId, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lLiveId, "lLiveId");
        }
    }

    /// <summary>
    /// Push 8001 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class EndLiveNotice : JceStruct
    {
        /// <summary>
        /// The only field; it is written and read at tag 0.
        /// </summary>
        private long _lPresenterUid;

        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lPresenterUid, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lPresenterUid = _is.Read(lPresenterUid, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lPresenterUid, "lPresenterUid");
        }
    }

    /// <summary>
    /// Push 8006 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class AttendeeCountNotice : JceStruct
    {
        /// <summary>
        /// An int here, whereas the attendee count in BeginLiveNotice is a long.
        /// </summary>
        private int _iAttendeeCount;

        public int iAttendeeCount { get { return this._iAttendeeCount; } set { this._iAttendeeCount = value; } }

        /// <summary>
        /// Writes the single count under tag 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iAttendeeCount, 0);
        }

        /// <summary>
        /// Reads the count at tag 0; when the tag is absent the current value is kept, 0 on a new
        /// instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iAttendeeCount = _is.Read(iAttendeeCount, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iAttendeeCount, "iAttendeeCount");
        }
    }

    /// <summary>
    /// Request of liveui.getCdnTokenInfo.
    /// </summary>
    public sealed class GetCdnTokenReq : JceStruct
    {
        /// <summary>
        /// Both string fields start as empty strings, so a new request has a string value at tags 0
        /// and 1 before the caller sets them.
        /// </summary>
        private string _cdn_type = "";
        private string _stream_name = "";

        public string cdn_type { get { return this._cdn_type; } set { this._cdn_type = value; } }
        public string stream_name { get { return this._stream_name; } set { this._stream_name = value; } }

        /// <summary>
        /// Writes the two strings at tags 0 and 1, in the order ReadFrom expects.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(cdn_type, 0, false);
            _os.Write(stream_name, 1, false);
        }

        /// <summary>
        /// Reads both strings as optional tags in ascending order.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            cdn_type = _is.Read(cdn_type, 0, false);
            stream_name = _is.Read(stream_name, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.cdn_type, "cdn_type");
            _ds.Display(this.stream_name, "stream_name");
        }
    }

    /// <summary>
    /// Response of liveui.getCdnTokenInfo.
    /// </summary>
    public sealed class GetCdnTokenRsp : JceStruct
    {
        /// <summary>
        /// Both strings start empty; stream_name sits at tag 1 here, the same tag as stream_name in
        /// GetCdnTokenReq.
        /// </summary>
        private string _flv_anti_code = "";
        private string _stream_name = "";

        public string flv_anti_code { get { return this._flv_anti_code; } set { this._flv_anti_code = value; } }
        public string stream_name { get { return this._stream_name; } set { this._stream_name = value; } }

        /// <summary>
        /// Writes the two strings at tags 0 and 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(flv_anti_code, 0, false);
            _os.Write(stream_name, 1, false);
        }

        /// <summary>
        /// Reads tags 0 and 1 in order; an absent tag leaves the corresponding string at its
        /// current value.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            flv_anti_code = _is.Read(flv_anti_code, 0, false);
            stream_name = _is.Read(stream_name, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.flv_anti_code, "flv_anti_code");
            _ds.Display(this.stream_name, "stream_name");
        }
    }

    /// <summary>
    /// Request of liveui.getLinkMicPresenterListByUid.
    /// </summary>
    public sealed class GetLinkMicPresenterInfoReq : JceStruct
    {
        /// <summary>
        /// Defaults to a fresh UserId, so tag 0 always has a nested struct to encode on a new
        /// request.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        /// <summary>
        /// Writes the embedded UserId at tag 0 and the long at tag 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lUid, 1);
        }

        /// <summary>
        /// Reads the embedded UserId and casts it back, then the long, in ascending tag order.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lUid = _is.Read(lUid, 1, false);
        }

        /// <summary>
        /// Prints the UserId as a label plus an indented body, then lUid at the outer level.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Response of liveui.getLinkMicPresenterListByUid.
    /// </summary>
    public sealed class GetLinkMicPresenterInfoRsp : JceStruct
    {
        /// <summary>
        /// The field types and tags here (int at 0, two longs at 1 and 2, a list at 3) match
        /// LinkMicStatusChangeNotice exactly, so an encoding of either type decodes with the other.
        /// </summary>
        private int _iLinkMicStatus;
        private long _lLMSessionId;
        private long _lOwnerUid;
        private List<LMPresenterInfo> _vLMPresenterInfos = new List<LMPresenterInfo>();

        public int iLinkMicStatus { get { return this._iLinkMicStatus; } set { this._iLinkMicStatus = value; } }
        public long lLMSessionId { get { return this._lLMSessionId; } set { this._lLMSessionId = value; } }
        public long lOwnerUid { get { return this._lOwnerUid; } set { this._lOwnerUid = value; } }
        public List<LMPresenterInfo> vLMPresenterInfos { get { return this._vLMPresenterInfos; } set { this._vLMPresenterInfos = value; } }

        /// <summary>
        /// Writes the status, the two ids and the presenter list at tags 0 to 3; the list entries
        /// are encoded through LMPresenterInfo.WriteTo.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iLinkMicStatus, 0);
            _os.Write(lLMSessionId, 1);
            _os.Write(lOwnerUid, 2);
            _os.Write(vLMPresenterInfos, 3);
        }

        /// <summary>
        /// Reads tags 0 to 3 in order; the list result is cast back to List&lt;LMPresenterInfo&gt;.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iLinkMicStatus = _is.Read(iLinkMicStatus, 0, false);
            lLMSessionId = _is.Read(lLMSessionId, 1, false);
            lOwnerUid = _is.Read(lOwnerUid, 2, false);
            vLMPresenterInfos = (List<LMPresenterInfo>)_is.Read(vLMPresenterInfos, 3, false);
        }

        /// <summary>
        /// Prints the scalars, then passes the whole presenter list to JceDisplayer.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iLinkMicStatus, "iLinkMicStatus");
            _ds.Display(this.lLMSessionId, "lLMSessionId");
            _ds.Display(this.lOwnerUid, "lOwnerUid");
            _ds.Display(this.vLMPresenterInfos, "vLMPresenterInfos");
        }
    }

    /// <summary>
    /// Push 42008 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class LinkMicStatusChangeNotice : JceStruct
    {
        /// <summary>
        /// Same tag layout as GetLinkMicPresenterInfoRsp; the two types must change together to
        /// stay interchangeable on the wire.
        /// </summary>
        private int _iLinkMicStatus;
        private long _lLMSessionId;
        private long _lOwnerUid;
        private List<LMPresenterInfo> _vLMPresenterInfos = new List<LMPresenterInfo>();

        public int iLinkMicStatus { get { return this._iLinkMicStatus; } set { this._iLinkMicStatus = value; } }
        public long lLMSessionId { get { return this._lLMSessionId; } set { this._lLMSessionId = value; } }
        public long lOwnerUid { get { return this._lOwnerUid; } set { this._lOwnerUid = value; } }
        public List<LMPresenterInfo> vLMPresenterInfos { get { return this._vLMPresenterInfos; } set { this._vLMPresenterInfos = value; } }

        /// <summary>
        /// Writes tags 0 to 3 in ascending order, in the same sequence as
        /// GetLinkMicPresenterInfoRsp.WriteTo.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iLinkMicStatus, 0);
            _os.Write(lLMSessionId, 1);
            _os.Write(lOwnerUid, 2);
            _os.Write(vLMPresenterInfos, 3);
        }

        /// <summary>
        /// Mirrors WriteTo; the presenter list is decoded element by element through
        /// LMPresenterInfo.ReadFrom and cast back to its list type.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iLinkMicStatus = _is.Read(iLinkMicStatus, 0, false);
            lLMSessionId = _is.Read(lLMSessionId, 1, false);
            lOwnerUid = _is.Read(lOwnerUid, 2, false);
            vLMPresenterInfos = (List<LMPresenterInfo>)_is.Read(vLMPresenterInfos, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iLinkMicStatus, "iLinkMicStatus");
            _ds.Display(this.lLMSessionId, "lLMSessionId");
            _ds.Display(this.lOwnerUid, "lOwnerUid");
            _ds.Display(this.vLMPresenterInfos, "vLMPresenterInfos");
        }
    }

    /// <summary>
    /// Nested in GetLinkMicPresenterInfoRsp.vLMPresenterInfos, LinkMicStatusChangeNotice.vLMPresenterInfos.
    /// </summary>
    public sealed class LMPresenterInfo : JceStruct
    {
        /// <summary>
        /// Each entry holds three longs at tags 0 to 2 and one string at tag 3, shared by both
        /// link-session list types.
        /// </summary>
        private long _lChannelId;
        private long _lSubChannelId;
        private long _lUid;
        private string _sAvatarUrl = "";

        public long lChannelId { get { return this._lChannelId; } set { this._lChannelId = value; } }
        public long lSubChannelId { get { return this._lSubChannelId; } set { this._lSubChannelId = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }

        /// <summary>
        /// Writes the three longs at tags 0 to 2, then the avatar string at tag 3.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lChannelId, 0);
            _os.Write(lSubChannelId, 1);
            _os.Write(lUid, 2);
            _os.Write(sAvatarUrl, 3, false);
        }

        /// <summary>
        /// Reads tags 0 to 3 in ascending order, each optional, keeping current values for absent
        /// tags.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lChannelId = _is.Read(lChannelId, 0, false);
            lSubChannelId = _is.Read(lSubChannelId, 1, false);
            lUid = _is.Read(lUid, 2, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lChannelId, "lChannelId");
            _ds.Display(this.lSubChannelId, "lSubChannelId");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
        }
    }

    /// <summary>
    /// Request of onlineui.OnUserEvent; response of onlineui.OnUserEvent.
    /// </summary>
    public sealed class UserEventReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// eOp and eSource are plain ints with no enum type constraining them, so any int value
        /// round-trips unchanged.
        /// </summary>
        private int _eOp;
        private int _eSource;
        private long _lShortTid;
        private long _lSid;
        private long _lTid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int eOp { get { return this._eOp; } set { this._eOp = value; } }
        public int eSource { get { return this._eSource; } set { this._eSource = value; } }
        public long lShortTid { get { return this._lShortTid; } set { this._lShortTid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// Writes the embedded UserId at tag 0, then the two ints at tags 1 and 2 and the three
        /// longs at tags 3 to 5.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(eOp, 1);
            _os.Write(eSource, 2);
            _os.Write(lShortTid, 3);
            _os.Write(lSid, 4);
            _os.Write(lTid, 5);
        }

        /// <summary>
        /// Reads tags 0 to 5 in the order written; the UserId result is cast back to its type.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            eOp = _is.Read(eOp, 1, false);
            eSource = _is.Read(eSource, 2, false);
            lShortTid = _is.Read(lShortTid, 3, false);
            lSid = _is.Read(lSid, 4, false);
            lTid = _is.Read(lTid, 5, false);
        }

        /// <summary>
        /// Prints tId as a label with its fields one level deeper, then the five scalars in tag
        /// order.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.eOp, "eOp");
            _ds.Display(this.eSource, "eSource");
            _ds.Display(this.lShortTid, "lShortTid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Request of onlineui.OnUserHeartBeat.
    /// </summary>
    public sealed class UserHeartBeatReq : JceStruct
    {
        /// <summary>
        /// Defaults to a fresh UserId, as in the other request types that embed one at tag 0.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lPid;
        private long _lShortTid;
        private long _lSid;
        private long _lTid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lShortTid { get { return this._lShortTid; } set { this._lShortTid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// Writes the UserId at tag 0 and four longs at tags 1 to 4; lShortTid, lSid and lTid sit
        /// one tag lower here than in UserEventReq, where tag 1 holds eOp.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lPid, 1);
            _os.Write(lShortTid, 2);
            _os.Write(lSid, 3);
            _os.Write(lTid, 4);
        }

        /// <summary>
        /// Reads tags 0 to 4 in ascending order, each optional.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lPid = _is.Read(lPid, 1, false);
            lShortTid = _is.Read(lShortTid, 2, false);
            lSid = _is.Read(lSid, 3, false);
            lTid = _is.Read(lTid, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lShortTid, "lShortTid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Response of onlineui.OnUserHeartBeat.
    /// </summary>
    public sealed class UserHeartBeatRsp : JceStruct
    {
        /// <summary>
        /// Writes nothing, so an encoded instance is an empty body.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads nothing, so the heartbeat reply carries no decoded data; any tags present in the
        /// input are not taken into fields.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getPresenterLiveAnnouncement.
    /// </summary>
    public sealed class LiveAnnouncementFetchReq : JceStruct
    {
        /// <summary>
        /// Starts as a fresh UserId so tag 0 has a struct to encode.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lUId;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lUId { get { return this._lUId; } set { this._lUId = value; } }

        /// <summary>
        /// Writes the UserId at tag 0 and the long at tag 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lUId, 1);
        }

        /// <summary>
        /// Reads tag 0 and casts it back to UserId, then reads the long at tag 1.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lUId = _is.Read(lUId, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lUId, "lUId");
        }
    }

    /// <summary>
    /// Response of liveui.getPresenterLiveAnnouncement.
    /// </summary>
    public sealed class LiveAnnouncementFetchRsp : JceStruct
    {
        /// <summary>
        /// The only field, a string at tag 0, which starts empty.
        /// </summary>
        private string _sLiveAnnouncement = "";

        public string sLiveAnnouncement { get { return this._sLiveAnnouncement; } set { this._sLiveAnnouncement = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sLiveAnnouncement, 0, false);
        }

        /// <summary>
        /// An absent tag 0 leaves the announcement as its current value, an empty string on a new
        /// instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            sLiveAnnouncement = _is.Read(sLiveAnnouncement, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sLiveAnnouncement, "sLiveAnnouncement");
        }
    }

    /// <summary>
    /// Push 1024000 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class WSBeginLivePopupMsg : JceStruct
    {
        private long _lPid;
        private long _lSid;
        private long _lSubSid;
        private string _sAvatarUrl = "";
        private string _sLiveDesc = "";
        private string _sNickName = "";

        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }
        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }

        /// <summary>
        /// Writes three longs at tags 0 to 2, then three strings at tags 3 to 5; the nickname here
        /// is sNickName at tag 5, while BeginLiveNotice uses sNick at tag 9.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lPid, 0);
            _os.Write(lSid, 1);
            _os.Write(lSubSid, 2);
            _os.Write(sAvatarUrl, 3, false);
            _os.Write(sLiveDesc, 4, false);
            _os.Write(sNickName, 5, false);
        }

        /// <summary>
        /// Reads tags 0 to 5 in ascending order, each optional, matching WriteTo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lPid = _is.Read(lPid, 0, false);
            lSid = _is.Read(lSid, 1, false);
            lSubSid = _is.Read(lSubSid, 2, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 3, false);
            sLiveDesc = _is.Read(sLiveDesc, 4, false);
            sNickName = _is.Read(sNickName, 5, false);
        }

        /// <summary>
        /// Prints the six fields in tag order at the given level.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
            _ds.Display(this.sNickName, "sNickName");
        }
    }
}
