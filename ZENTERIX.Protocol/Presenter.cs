/*
 * Message types for the presenter-side calls named in their summaries: starting, changing and
 * ending a live session, heartbeats, presenter authorization, channel lookup, tickets, game info,
 * announcements, attendee, gift and subscription counts, plus one push payload. Each type derives
 * from JceStruct and pairs WriteTo, which emits every field under a fixed numeric tag, with
 * ReadFrom, which reads the same tags back as optional fields. The tag numbers are the contract
 * with the peer, so WriteTo, ReadFrom and the remote schema must agree. Every request type writes
 * a UserId at tag 0, and several reply types carry no fields at all. Display renders fields
 * through JceDisplayer and descends one level into nested structs.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.beginLive.
    /// </summary>
    public sealed class BeginLiveReq : JceStruct
    {
        /// <summary>
        /// Starts as a fresh UserId, so tag 0 has an object to encode even if the caller never sets
        /// it. The setter accepts anything, including null; Display tolerates a null here through
        /// ?. and prints only the label.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iBandWidth;
        private int _iBitRate;
        private int _iCodecType;
        private int _iFrameRate;
        private int _iGameId;
        private int _iIsCdnSupport;
        private int _iNewGameId;
        private int _iPopupFlags;
        private int _iPresentType;
        private int _iResolution;
        private int _iShortChannel;
        private int _iSourceType;
        private long _lLiveCompatibleFlag;
        private long _lSubSid;
        private long _lTopSid;
        /// <summary>
        /// Starts empty, so tag 16 is written as an empty map rather than left out. ReadFrom
        /// replaces this reference with whatever dictionary the stream returns.
        /// </summary>
        private Dictionary<string, string> _mMiscInfo = new Dictionary<string, string>();
        /// <summary>
        /// Both strings default to "" rather than null. A reply or message without tags 17 or 18
        /// therefore leaves them empty, and an empty value cannot be told apart from an absent one.
        /// </summary>
        private string _sLiveDesc = "";
        private string _sNickName = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iBandWidth { get { return this._iBandWidth; } set { this._iBandWidth = value; } }
        public int iBitRate { get { return this._iBitRate; } set { this._iBitRate = value; } }
        public int iCodecType { get { return this._iCodecType; } set { this._iCodecType = value; } }
        public int iFrameRate { get { return this._iFrameRate; } set { this._iFrameRate = value; } }
        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public int iIsCdnSupport { get { return this._iIsCdnSupport; } set { this._iIsCdnSupport = value; } }
        public int iNewGameId { get { return this._iNewGameId; } set { this._iNewGameId = value; } }
        public int iPopupFlags { get { return this._iPopupFlags; } set { this._iPopupFlags = value; } }
        public int iPresentType { get { return this._iPresentType; } set { this._iPresentType = value; } }
        public int iResolution { get { return this._iResolution; } set { this._iResolution = value; } }
        public int iShortChannel { get { return this._iShortChannel; } set { this._iShortChannel = value; } }
        public int iSourceType { get { return this._iSourceType; } set { this._iSourceType = value; } }
        public long lLiveCompatibleFlag { get { return this._lLiveCompatibleFlag; } set { this._lLiveCompatibleFlag = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public long lTopSid { get { return this._lTopSid; } set { this._lTopSid = value; } }
        public Dictionary<string, string> mMiscInfo { get { return this._mMiscInfo; } set { this._mMiscInfo = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }
        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }

        /// <summary>
        /// Tags follow declaration order: the UserId at 0, twelve ints at 1–12, three longs at
        /// 13–15, the map at 16 and two strings at 17–18. Renumbering or reordering these breaks
        /// decoding on any peer built against the current numbers, and ReadFrom must be changed in
        /// step.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iBandWidth, 1);
            _os.Write(iBitRate, 2);
            _os.Write(iCodecType, 3);
            _os.Write(iFrameRate, 4);
            _os.Write(iGameId, 5);
            _os.Write(iIsCdnSupport, 6);
            _os.Write(iNewGameId, 7);
            _os.Write(iPopupFlags, 8);
            _os.Write(iPresentType, 9);
            _os.Write(iResolution, 10);
            _os.Write(iShortChannel, 11);
            _os.Write(iSourceType, 12);
            _os.Write(lLiveCompatibleFlag, 13);
            _os.Write(lSubSid, 14);
            _os.Write(lTopSid, 15);
            _os.Write(mMiscInfo, 16);
            _os.Write(sLiveDesc, 17, false);
            _os.Write(sNickName, 18, false);
        }

        /// <summary>
        /// Every read passes false as the required flag and hands in the current value, which
        /// serves as the type template and as the result when the tag is missing. A message that
        /// stops after tag 15 still decodes, leaving mMiscInfo as the empty dictionary and both
        /// strings as "".
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // The struct overload of Read returns a general object, so the result is cast back to
            // UserId; the existing tId tells the stream which struct type to build.
            tId = (UserId)_is.Read(tId, 0, false);
            iBandWidth = _is.Read(iBandWidth, 1, false);
            iBitRate = _is.Read(iBitRate, 2, false);
            iCodecType = _is.Read(iCodecType, 3, false);
            iFrameRate = _is.Read(iFrameRate, 4, false);
            iGameId = _is.Read(iGameId, 5, false);
            iIsCdnSupport = _is.Read(iIsCdnSupport, 6, false);
            iNewGameId = _is.Read(iNewGameId, 7, false);
            iPopupFlags = _is.Read(iPopupFlags, 8, false);
            iPresentType = _is.Read(iPresentType, 9, false);
            iResolution = _is.Read(iResolution, 10, false);
            iShortChannel = _is.Read(iShortChannel, 11, false);
            iSourceType = _is.Read(iSourceType, 12, false);
            lLiveCompatibleFlag = _is.Read(lLiveCompatibleFlag, 13, false);
            lSubSid = _is.Read(lSubSid, 14, false);
            lTopSid = _is.Read(lTopSid, 15, false);
            // Same pattern for the map: the existing dictionary fixes the key and value types, and
            // the cast restores the static type. A missing tag 16 keeps the current dictionary.
            mMiscInfo = (Dictionary<string, string>)_is.Read(mMiscInfo, 16, false);
            sLiveDesc = _is.Read(sLiveDesc, 17, false);
            sNickName = _is.Read(sNickName, 18, false);
        }

        /// <summary>
        /// Writes one labeled entry per field at _level. The nested UserId gets an empty-valued
        /// label line followed by its own fields at _level + 1, so its output sits indented under
        /// the label.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            // The null-conditional call means a null tId prints the label with nothing beneath it
            // instead of throwing.
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iBandWidth, "iBandWidth");
            _ds.Display(this.iBitRate, "iBitRate");
            _ds.Display(this.iCodecType, "iCodecType");
            _ds.Display(this.iFrameRate, "iFrameRate");
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.iIsCdnSupport, "iIsCdnSupport");
            _ds.Display(this.iNewGameId, "iNewGameId");
            _ds.Display(this.iPopupFlags, "iPopupFlags");
            _ds.Display(this.iPresentType, "iPresentType");
            _ds.Display(this.iResolution, "iResolution");
            _ds.Display(this.iShortChannel, "iShortChannel");
            _ds.Display(this.iSourceType, "iSourceType");
            _ds.Display(this.lLiveCompatibleFlag, "lLiveCompatibleFlag");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.lTopSid, "lTopSid");
            // string.Join formats each KeyValuePair with its own ToString, so a map holding a→1
            // and b→2 shows as "[a, 1],[b, 2]" in the dictionary's enumeration order, and an empty
            // map shows as "". Unlike tId, this line needs mMiscInfo to be non-null, since
            // string.Join throws on a null sequence.
            _ds.Display(string.Join(",", this.mMiscInfo), "mMiscInfo");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
            _ds.Display(this.sNickName, "sNickName");
        }
    }

    /// <summary>
    /// Response of liveui.beginLive.
    /// </summary>
    public sealed class BeginLiveRsp : JceStruct
    {
        /// <summary>
        /// Unlike the request, this reply has no nested struct; tag 0 is a plain int. All eight
        /// fields default to 0 or "", which is what a reply lacking a tag leaves behind.
        /// </summary>
        private int _iHeartbeatInterval;
        private int _iIsMultiStream;
        private int _iRespCode;
        private int _iStreamType;
        private long _lLiveId;
        private long _lMultiStreamFlag;
        private string _sMesssage = "";
        private string _sUpStreamAddress = "";

        public int iHeartbeatInterval { get { return this._iHeartbeatInterval; } set { this._iHeartbeatInterval = value; } }
        public int iIsMultiStream { get { return this._iIsMultiStream; } set { this._iIsMultiStream = value; } }
        public int iRespCode { get { return this._iRespCode; } set { this._iRespCode = value; } }
        public int iStreamType { get { return this._iStreamType; } set { this._iStreamType = value; } }
        public long lLiveId { get { return this._lLiveId; } set { this._lLiveId = value; } }
        public long lMultiStreamFlag { get { return this._lMultiStreamFlag; } set { this._lMultiStreamFlag = value; } }
        public string sMesssage { get { return this._sMesssage; } set { this._sMesssage = value; } }
        public string sUpStreamAddress { get { return this._sUpStreamAddress; } set { this._sUpStreamAddress = value; } }

        /// <summary>
        /// Tags 0–7 in declaration order: four ints, two longs, then the two strings. Values are
        /// only carried; nothing here interprets iRespCode or the stream flags.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iHeartbeatInterval, 0);
            _os.Write(iIsMultiStream, 1);
            _os.Write(iRespCode, 2);
            _os.Write(iStreamType, 3);
            _os.Write(lLiveId, 4);
            _os.Write(lMultiStreamFlag, 5);
            _os.Write(sMesssage, 6, false);
            _os.Write(sUpStreamAddress, 7, false);
        }

        /// <summary>
        /// Optional reads mean a reply without tag 7 leaves sUpStreamAddress as "" and one without
        /// tag 4 leaves lLiveId as 0. Callers that need these values have to treat the defaults as
        /// missing data.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iHeartbeatInterval = _is.Read(iHeartbeatInterval, 0, false);
            iIsMultiStream = _is.Read(iIsMultiStream, 1, false);
            iRespCode = _is.Read(iRespCode, 2, false);
            iStreamType = _is.Read(iStreamType, 3, false);
            lLiveId = _is.Read(lLiveId, 4, false);
            lMultiStreamFlag = _is.Read(lMultiStreamFlag, 5, false);
            sMesssage = _is.Read(sMesssage, 6, false);
            sUpStreamAddress = _is.Read(sUpStreamAddress, 7, false);
        }

        /// <summary>
        /// Flat output: no field is a struct, so everything prints at _level with no nested block.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iHeartbeatInterval, "iHeartbeatInterval");
            _ds.Display(this.iIsMultiStream, "iIsMultiStream");
            _ds.Display(this.iRespCode, "iRespCode");
            _ds.Display(this.iStreamType, "iStreamType");
            _ds.Display(this.lLiveId, "lLiveId");
            _ds.Display(this.lMultiStreamFlag, "lMultiStreamFlag");
            _ds.Display(this.sMesssage, "sMesssage");
            _ds.Display(this.sUpStreamAddress, "sUpStreamAddress");
        }
    }

    /// <summary>
    /// Request of liveui.changeLiveInfo.
    /// </summary>
    public sealed class ChangeLiveInfoReq : JceStruct
    {
        /// <summary>
        /// Carries a subset of BeginLiveReq's fields, but the tags are numbered independently of
        /// that type.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iGameId;
        private int _iNewGameId;
        private string _sLiveDesc = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public int iNewGameId { get { return this._iNewGameId; } set { this._iNewGameId = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }

        /// <summary>
        /// iGameId is tag 1 here but tag 5 in BeginLiveReq, and sLiveDesc is tag 3 here but 17
        /// there. Field tags cannot be copied from one message type to another, even when the names
        /// match.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iGameId, 1);
            _os.Write(iNewGameId, 2);
            _os.Write(sLiveDesc, 3, false);
        }

        /// <summary>
        /// Mirrors WriteTo tag for tag; any tag absent from the stream keeps the value already in
        /// the object.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iGameId = _is.Read(iGameId, 1, false);
            iNewGameId = _is.Read(iNewGameId, 2, false);
            sLiveDesc = _is.Read(sLiveDesc, 3, false);
        }

        /// <summary>
        /// Same layout as the other requests: a tId label, its fields one level deeper, then the
        /// scalar fields at _level.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.iNewGameId, "iNewGameId");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
        }
    }

    /// <summary>
    /// Response of liveui.changeLiveInfo.
    /// </summary>
    public sealed class ChangeLiveInfoRsp : JceStruct
    {
        /// <summary>
        /// Emits no tags, so an instance encodes as an empty struct body.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads no tags, so whatever the reply carries is not kept; a decoded instance holds no
        /// data.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.endLive.
    /// </summary>
    public sealed class EndLiveReq : JceStruct
    {
        /// <summary>
        /// A UserId plus one int reason code. The reason values are passed through unchanged and
        /// are not checked here.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iReason;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iReason { get { return this._iReason; } set { this._iReason = value; } }

        /// <summary>
        /// Tag 0 is the UserId and tag 1 is the reason; a reason left unset is sent as 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iReason, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Optional reads: a stream with only tag 0 leaves iReason at its prior value.
            tId = (UserId)_is.Read(tId, 0, false);
            iReason = _is.Read(iReason, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iReason, "iReason");
        }
    }

    /// <summary>
    /// Response of liveui.endLive.
    /// </summary>
    public sealed class EndLiveRsp : JceStruct
    {
        /// <summary>
        /// No tags are written, so the encoded body is empty.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// No tags are read, so nothing from the reply is kept.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getPresenterAuth.
    /// </summary>
    public sealed class GetPresenterAuthReq : JceStruct
    {
        private UserId _tId = new UserId();
        private int _iMasterType;
        private long _lChannelId;

        /// <summary>
        /// Compile-time constants that pair this request with its servant and function name. They
        /// are not encoded: WriteTo writes only tags 0–2. No other type in this set declares such
        /// constants.
        /// </summary>
        public const string sReqFunctionName = "getPresenterAuth";
        public const string sServant = "liveui";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iMasterType { get { return this._iMasterType; } set { this._iMasterType = value; } }
        public long lChannelId { get { return this._lChannelId; } set { this._lChannelId = value; } }

        /// <summary>
        /// Tag 0 is the UserId, tag 1 the int iMasterType and tag 2 the long lChannelId. The int
        /// and long overloads must stay matched to the field types the peer expects.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iMasterType, 1);
            _os.Write(lChannelId, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each read falls back to the current value, so decoding a short stream leaves later
            // fields untouched.
            tId = (UserId)_is.Read(tId, 0, false);
            iMasterType = _is.Read(iMasterType, 1, false);
            lChannelId = _is.Read(lChannelId, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iMasterType, "iMasterType");
            _ds.Display(this.lChannelId, "lChannelId");
        }
    }

    /// <summary>
    /// Response of liveui.getPresenterAuth.
    /// </summary>
    public sealed class GetPresenterAuthRsp : JceStruct
    {
        /// <summary>
        /// Defaults to a fresh PresenterAuth, so a reply missing tag 0 still yields an object whose
        /// two flags read as 0 rather than a null.
        /// </summary>
        private PresenterAuth _tPresenterAuth = new PresenterAuth();

        public PresenterAuth tPresenterAuth { get { return this._tPresenterAuth; } set { this._tPresenterAuth = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tPresenterAuth, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The existing instance supplies the struct type; the cast restores PresenterAuth from
            // the general return type.
            tPresenterAuth = (PresenterAuth)_is.Read(tPresenterAuth, 0, false);
        }

        /// <summary>
        /// Prints a tPresenterAuth label, then the nested flags indented one level; a null value
        /// prints just the label.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tPresenterAuth");
            this.tPresenterAuth?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in GetPresenterAuthRsp.tPresenterAuth.
    /// </summary>
    public sealed class PresenterAuth : JceStruct
    {
        /// <summary>
        /// Both flags are ints rather than bools on the wire, so callers compare against numeric
        /// values. An absent tag leaves 0.
        /// </summary>
        private int _iIsVerified;
        private int _iIsPresenter;

        public int iIsVerified { get { return this._iIsVerified; } set { this._iIsVerified = value; } }
        public int iIsPresenter { get { return this._iIsPresenter; } set { this._iIsPresenter = value; } }

        /// <summary>
        /// iIsVerified is tag 0 and iIsPresenter tag 1. The tags come from the order of these
        /// writes, not from name order, so swapping the two lines would swap their meaning for the
        /// peer.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iIsVerified, 0);
            _os.Write(iIsPresenter, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iIsVerified = _is.Read(iIsVerified, 0, false);
            iIsPresenter = _is.Read(iIsPresenter, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iIsVerified, "iIsVerified");
            _ds.Display(this.iIsPresenter, "iIsPresenter");
        }
    }

    /// <summary>
    /// Request of mobileui.getMobilePresenterChannel.
    /// </summary>
    public sealed class GetMobilePresenterChannelReq : JceStruct
    {
        /// <summary>
        /// The request carries nothing but the caller's UserId at tag 0.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        /// <summary>
        /// Writes only the UserId. The encoded body is the nested struct and nothing else.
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
    /// Response of mobileui.getMobilePresenterChannel.
    /// </summary>
    public sealed class GetMobilePresenterChannelRsp : JceStruct
    {
        /// <summary>
        /// Defaults to a fresh ChannelPair, so a reply without tag 0 still yields one with both ids
        /// 0.
        /// </summary>
        private ChannelPair _tChannelPair = new ChannelPair();

        public ChannelPair tChannelPair { get { return this._tChannelPair; } set { this._tChannelPair = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tChannelPair, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The cast recovers ChannelPair; a missing tag keeps the default instance built by the
            // initializer.
            tChannelPair = (ChannelPair)_is.Read(tChannelPair, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tChannelPair");
            this.tChannelPair?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in GetMobilePresenterChannelRsp.tChannelPair.
    /// </summary>
    public sealed class ChannelPair : JceStruct
    {
        /// <summary>
        /// lTid is tag 0 and lSid tag 1. PresentHeartBeatReq carries fields of the same names at
        /// tags 6 and 5, so copying a pair into that request has to go by name, not by tag.
        /// </summary>
        private long _lTid;
        private long _lSid;

        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }

        /// <summary>
        /// Writes the two longs in the order that fixes their tags; reordering would swap them for
        /// any reader.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lTid, 0);
            _os.Write(lSid, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // A stream with only tag 0 leaves lSid at its previous value, which is 0 on a fresh
            // instance.
            lTid = _is.Read(lTid, 0, false);
            lSid = _is.Read(lSid, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.lSid, "lSid");
        }
    }

    /// <summary>
    /// Request of onlineui.getLiveTicket.
    /// </summary>
    public sealed class GetLiveTicketReq : JceStruct
    {
        /// <summary>
        /// sContext is an opaque string, sent as-is at tag 1; it defaults to "".
        /// </summary>
        private UserId _tId = new UserId();
        private string _sContext = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public string sContext { get { return this._sContext; } set { this._sContext = value; } }

        /// <summary>
        /// Tag 0 is the UserId, tag 1 the context string.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(sContext, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            sContext = _is.Read(sContext, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.sContext, "sContext");
        }
    }

    /// <summary>
    /// Response of onlineui.getLiveTicket.
    /// </summary>
    public sealed class GetLiveTicketRsp : JceStruct
    {
        /// <summary>
        /// Defaults to "", so a reply without tag 0 decodes to an empty ticket rather than null.
        /// Callers cannot tell a missing ticket from an empty one.
        /// </summary>
        private string _sTicket = "";

        public string sTicket { get { return this._sTicket; } set { this._sTicket = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sTicket, 0, false);
        }

        /// <summary>
        /// The string read falls back to the current value when tag 0 is absent.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            sTicket = _is.Read(sTicket, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sTicket, "sTicket");
        }
    }

    /// <summary>
    /// Request of liveui.getOpenRtmpAddr.
    /// </summary>
    public sealed class OpenRtmpAddrReq : JceStruct
    {
        /// <summary>
        /// Six fields: the UserId, three ints, one long flag word and a description string. Tags
        /// 0–5 follow this order.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iBps;
        private int _iGameId;
        private int _iReadOnly;
        private long _lLiveFlag;
        private string _sLiveDesc = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iBps { get { return this._iBps; } set { this._iBps = value; } }
        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public int iReadOnly { get { return this._iReadOnly; } set { this._iReadOnly = value; } }
        public long lLiveFlag { get { return this._lLiveFlag; } set { this._lLiveFlag = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }

        /// <summary>
        /// lLiveFlag uses the long overload at tag 4. Changing its type to int would change the
        /// wire encoding the peer reads.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iBps, 1);
            _os.Write(iGameId, 2);
            _os.Write(iReadOnly, 3);
            _os.Write(lLiveFlag, 4);
            _os.Write(sLiveDesc, 5, false);
        }

        /// <summary>
        /// Optional reads throughout, so partial streams leave the unread fields at their current
        /// values.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iBps = _is.Read(iBps, 1, false);
            iGameId = _is.Read(iGameId, 2, false);
            iReadOnly = _is.Read(iReadOnly, 3, false);
            lLiveFlag = _is.Read(lLiveFlag, 4, false);
            sLiveDesc = _is.Read(sLiveDesc, 5, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iBps, "iBps");
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.iReadOnly, "iReadOnly");
            _ds.Display(this.lLiveFlag, "lLiveFlag");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
        }
    }

    /// <summary>
    /// Response of liveui.getOpenRtmpAddr.
    /// </summary>
    public sealed class OpenRtmpAddrRsp : JceStruct
    {
        /// <summary>
        /// Writes nothing, giving an empty encoded body.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads nothing, so the reply's contents, if any, are dropped.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of onlineui.OnLiveHeartBeat.
    /// </summary>
    public sealed class PresentHeartBeatReq : JceStruct
    {
        /// <summary>
        /// Besides the UserId this carries two bools and four longs. lSid and lTid sit at tags 5
        /// and 6 here, in the reverse of ChannelPair's order.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// Bools default to false, so an unset camera or secrecy flag is sent as false.
        /// </summary>
        private bool _bIsCameraOpen;
        private bool _bIsRoomSecret;
        private long _lLiveId;
        private long _lShortTid;
        private long _lSid;
        private long _lTid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public bool bIsCameraOpen { get { return this._bIsCameraOpen; } set { this._bIsCameraOpen = value; } }
        public bool bIsRoomSecret { get { return this._bIsRoomSecret; } set { this._bIsRoomSecret = value; } }
        public long lLiveId { get { return this._lLiveId; } set { this._lLiveId = value; } }
        public long lShortTid { get { return this._lShortTid; } set { this._lShortTid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// Tags 0–6 in declaration order: the UserId, the two bools through the bool overload, then
        /// lLiveId, lShortTid, lSid and lTid.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(bIsCameraOpen, 1);
            _os.Write(bIsRoomSecret, 2);
            _os.Write(lLiveId, 3);
            _os.Write(lShortTid, 4);
            _os.Write(lSid, 5);
            _os.Write(lTid, 6);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each read is optional; a heartbeat encoded without the bools decodes them as their
            // prior values.
            tId = (UserId)_is.Read(tId, 0, false);
            bIsCameraOpen = _is.Read(bIsCameraOpen, 1, false);
            bIsRoomSecret = _is.Read(bIsRoomSecret, 2, false);
            lLiveId = _is.Read(lLiveId, 3, false);
            lShortTid = _is.Read(lShortTid, 4, false);
            lSid = _is.Read(lSid, 5, false);
            lTid = _is.Read(lTid, 6, false);
        }

        /// <summary>
        /// The bools print through JceDisplayer's bool overload; the UserId prints nested as in the
        /// other requests.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.bIsCameraOpen, "bIsCameraOpen");
            _ds.Display(this.bIsRoomSecret, "bIsRoomSecret");
            _ds.Display(this.lLiveId, "lLiveId");
            _ds.Display(this.lShortTid, "lShortTid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Response of onlineui.OnLiveHeartBeat.
    /// </summary>
    public sealed class PresentHeartBeatRsp : JceStruct
    {
        /// <summary>
        /// Writes nothing; the heartbeat reply encodes to an empty body.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads nothing, so no reply data is kept.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getGameInfo; request of liveui.getLiveGameInfo.
    /// </summary>
    public sealed class GetGameNameInfoReq : JceStruct
    {
        /// <summary>
        /// Per its summary this type serves two calls, so a tag change here alters the wire format
        /// of both.
        /// </summary>
        private UserId _tId = new UserId();
        private string _sMd5 = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }

        /// <summary>
        /// Tag 0 is the UserId and tag 1 the sMd5 string, which is passed through unchanged.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(sMd5, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Optional reads: a missing tag 1 leaves sMd5 at "" on a fresh instance.
            tId = (UserId)_is.Read(tId, 0, false);
            sMd5 = _is.Read(sMd5, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.sMd5, "sMd5");
        }
    }

    /// <summary>
    /// Response of liveui.getGameInfo; response of liveui.getLiveGameInfo.
    /// </summary>
    public sealed class GetGameNameInfoRsp : JceStruct
    {
        /// <summary>
        /// The reply carries only sMd5, at tag 0 rather than tag 1 as in the request.
        /// </summary>
        private string _sMd5 = "";

        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }

        /// <summary>
        /// A single string write; an unset value goes out as "".
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sMd5, 0, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Falls back to the current value when tag 0 is absent.
            sMd5 = _is.Read(sMd5, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sMd5, "sMd5");
        }
    }

    /// <summary>
    /// Wraps one int, iGameId, at tag 0; an absent tag decodes as 0. It has no nested fields.
    /// </summary>
    public sealed class GameNameInfo : JceStruct
    {
        private int _iGameId;

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
        }
    }

    /// <summary>
    /// Request of liveui.setPresenterLiveAnnouncement.
    /// </summary>
    public sealed class LiveAnnouncementSettingReq : JceStruct
    {
        /// <summary>
        /// The announcement text defaults to "" and is sent as-is at tag 1.
        /// </summary>
        private UserId _tId = new UserId();
        private string _sLiveAnnouncement = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public string sLiveAnnouncement { get { return this._sLiveAnnouncement; } set { this._sLiveAnnouncement = value; } }

        /// <summary>
        /// Tag 0 is the UserId and tag 1 the announcement string.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(sLiveAnnouncement, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // A stream lacking tag 1 keeps the current announcement text.
            tId = (UserId)_is.Read(tId, 0, false);
            sLiveAnnouncement = _is.Read(sLiveAnnouncement, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.sLiveAnnouncement, "sLiveAnnouncement");
        }
    }

    /// <summary>
    /// Response of liveui.setPresenterLiveAnnouncement.
    /// </summary>
    public sealed class LiveAnnouncementSettingRsp : JceStruct
    {
        /// <summary>
        /// The reply's only field is a message string at tag 0, "" when absent.
        /// </summary>
        private string _sMessage = "";

        public string sMessage { get { return this._sMessage; } set { this._sMessage = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // Writes the single string; an empty reply body would decode back to "".
            _os.Write(sMessage, 0, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sMessage = _is.Read(sMessage, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sMessage, "sMessage");
        }
    }

    /// <summary>
    /// Request of liveui.getLiveAttendeeByChannelId.
    /// </summary>
    public sealed class LiveAttendeeByChannelReq : JceStruct
    {
        /// <summary>
        /// Two longs identify the channel and sub-channel at tags 1 and 2 after the UserId.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lChannelId;
        private long _lSubChannelId;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lChannelId { get { return this._lChannelId; } set { this._lChannelId = value; } }
        public long lSubChannelId { get { return this._lSubChannelId; } set { this._lSubChannelId = value; } }

        /// <summary>
        /// Tag order here is UserId, lChannelId, lSubChannelId; the peer maps tags, not names.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lChannelId, 1);
            _os.Write(lSubChannelId, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Optional reads: an unset sub-channel arrives as 0 on a fresh instance.
            tId = (UserId)_is.Read(tId, 0, false);
            lChannelId = _is.Read(lChannelId, 1, false);
            lSubChannelId = _is.Read(lSubChannelId, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lChannelId, "lChannelId");
            _ds.Display(this.lSubChannelId, "lSubChannelId");
        }
    }

    /// <summary>
    /// Response of liveui.getLiveAttendeeByChannelId.
    /// </summary>
    public sealed class LiveAttendeeByChannelRsp : JceStruct
    {
        /// <summary>
        /// An int count at tag 0; a reply without it decodes as 0, the same as a real zero.
        /// </summary>
        private int _iAttendeeCount;

        public int iAttendeeCount { get { return this._iAttendeeCount; } set { this._iAttendeeCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // A single int write at tag 0.
            _os.Write(iAttendeeCount, 0);
        }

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
    /// Request of PropsUIServer.queryCurrentLiveDetails.
    /// </summary>
    public sealed class QueryCurrentGiftReq : JceStruct
    {
        /// <summary>
        /// Carries lLiveId, lSid and lTid at tags 1–3, unlike PresentHeartBeatReq, which uses tags
        /// 3, 5 and 6 for the same names.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lLiveId;
        private long _lSid;
        private long _lTid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lLiveId { get { return this._lLiveId; } set { this._lLiveId = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// Writes the UserId and then the three longs in declaration order; that order fixes tags
        /// 1–3.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lLiveId, 1);
            _os.Write(lSid, 2);
            _os.Write(lTid, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each read keeps the prior value for a missing tag.
            tId = (UserId)_is.Read(tId, 0, false);
            lLiveId = _is.Read(lLiveId, 1, false);
            lSid = _is.Read(lSid, 2, false);
            lTid = _is.Read(lTid, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lLiveId, "lLiveId");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Response of PropsUIServer.queryCurrentLiveDetails.
    /// </summary>
    public sealed class QueryCurrentGiftRsp : JceStruct
    {
        /// <summary>
        /// iRetCode at tag 0 and a long total at tag 1. Nothing here interprets the return code, so
        /// callers check it before trusting lTotal.
        /// </summary>
        private int _iRetCode;
        private long _lTotal;

        public int iRetCode { get { return this._iRetCode; } set { this._iRetCode = value; } }
        public long lTotal { get { return this._lTotal; } set { this._lTotal = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // The total uses the long overload; switching to int would change the encoding the
            // peer expects.
            _os.Write(iRetCode, 0);
            _os.Write(lTotal, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iRetCode = _is.Read(iRetCode, 0, false);
            lTotal = _is.Read(lTotal, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iRetCode, "iRetCode");
            _ds.Display(this.lTotal, "lTotal");
        }
    }

    /// <summary>
    /// Request of liveui.getSubscribedCount.
    /// </summary>
    public sealed class SubscribedCountReq : JceStruct
    {
        /// <summary>
        /// The only request here with two nested structs: the UserId at tag 0 and an Activity at
        /// tag 1.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// Starts as a fresh Activity so tag 1 always has an object to encode on a new request.
        /// </summary>
        private Activity _tTo = new Activity();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Activity tTo { get { return this._tTo; } set { this._tTo = value; } }

        /// <summary>
        /// Both writes go through the struct overload; their order fixes tags 0 and 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(tTo, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            // The existing tTo supplies the type, and the cast restores Activity from the general
            // return type.
            tTo = (Activity)_is.Read(tTo, 1, false);
        }

        /// <summary>
        /// Each nested struct prints an empty-valued label, then its own fields at _level + 1. A
        /// null member prints only its label.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display("", "tTo");
            this.tTo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of liveui.getSubscribedCount.
    /// </summary>
    public sealed class SubscribedCountResp : JceStruct
    {
        /// <summary>
        /// An int count at tag 0; absent means 0.
        /// </summary>
        private int _iCount;

        public int iCount { get { return this._iCount; } set { this._iCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // A single int write.
            _os.Write(iCount, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iCount = _is.Read(iCount, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iCount, "iCount");
        }
    }

    /// <summary>
    /// Push 1000104 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class LiveSharedNotify : JceStruct
    {
        /// <summary>
        /// Starts as an empty list, so tag 0 encodes as an empty list rather than being left out.
        /// </summary>
        private List<LiveSharedInfo> _vInfos = new List<LiveSharedInfo>();

        public List<LiveSharedInfo> vInfos { get { return this._vInfos; } set { this._vInfos = value; } }

        /// <summary>
        /// Writes the whole list as one tagged field; each element is encoded through its own
        /// WriteTo.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vInfos, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The existing list supplies the collection type, and the cast restores
            // List<LiveSharedInfo>. A missing tag keeps the current list.
            vInfos = (List<LiveSharedInfo>)_is.Read(vInfos, 0, false);
        }

        /// <summary>
        /// Passes the list itself to JceDisplayer, unlike BeginLiveReq's map, which is joined into
        /// a string first.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vInfos, "vInfos");
        }
    }

    /// <summary>
    /// Element of LiveSharedNotify.vInfos (the code reads none of its fields).
    /// </summary>
    public sealed class LiveSharedInfo : JceStruct
    {
        /// <summary>
        /// Writes no tags, so each element of vInfos encodes as an empty struct.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        /// <summary>
        /// Reads no tags, so every decoded element carries no data.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
        }
    }
}
