/*
 * Carries a keyword search over the wire. GetResultByKeyWordReq holds the caller's UserId, the
 * keyword, a terminal type and two separate paging pairs. GetResultByKeyWordRsp holds two totals
 * plus three lists whose elements are SSGameInfo, SSPresenterInfo and LiveChannelInfo. Every type
 * is a JceStruct: WriteTo emits its fields under fixed integer tags in ascending order, and
 * ReadFrom reads the same tags back, so both methods of a type and the peer's schema must agree
 * tag for tag. Display renders any of them as indented text, printing nested structs one level
 * deeper.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.getResultByKeyWord.
    /// </summary>
    public sealed class GetResultByKeyWordReq : JceStruct
    {
        /// <summary>
        /// Created up front so a freshly constructed request has a UserId to encode at tag 0 and to
        /// display, even if the caller never sets one.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// The live and presenter result sets each get their own first-page number and page size,
        /// at tags 1–2 and 3–4 respectively; all four stay 0 until set.
        /// </summary>
        private int _iLiveFirstPageNum;
        private int _iLivePageSize;
        private int _iPresentFirstPageNum;
        private int _iPresentPageSize;
        private int _iTerminalType;
        /// <summary>
        /// Starts as an empty string rather than null, so a request built without a keyword still
        /// has a string to write at tag 6.
        /// </summary>
        private string _sKeyWord = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iLiveFirstPageNum { get { return this._iLiveFirstPageNum; } set { this._iLiveFirstPageNum = value; } }
        public int iLivePageSize { get { return this._iLivePageSize; } set { this._iLivePageSize = value; } }
        public int iPresentFirstPageNum { get { return this._iPresentFirstPageNum; } set { this._iPresentFirstPageNum = value; } }
        public int iPresentPageSize { get { return this._iPresentPageSize; } set { this._iPresentPageSize = value; } }
        public int iTerminalType { get { return this._iTerminalType; } set { this._iTerminalType = value; } }
        public string sKeyWord { get { return this._sKeyWord; } set { this._sKeyWord = value; } }

        /// <summary>
        /// Emits tags 0 to 6 in declaration order, e.g. tId at 0, iLivePageSize at 2, sKeyWord at
        /// 6. In JCE the tag, not the position, identifies a field, so renumbering here without the
        /// same change in ReadFrom and on the receiving side puts values into the wrong fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iLiveFirstPageNum, 1);
            _os.Write(iLivePageSize, 2);
            _os.Write(iPresentFirstPageNum, 3);
            _os.Write(iPresentPageSize, 4);
            _os.Write(iTerminalType, 5);
            _os.Write(sKeyWord, 6, false);
        }

        /// <summary>
        /// Each Read gets the property's current value, the tag used in WriteTo and false as the
        /// required flag, and its result replaces the property. For the int fields, a tag missing
        /// from the stream leaves the value passed in; a payload holding only tag 6 therefore
        /// leaves all paging fields at 0.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // Read's result for a struct field is not typed as UserId, hence the cast back.
            tId = (UserId)_is.Read(tId, 0, false);
            iLiveFirstPageNum = _is.Read(iLiveFirstPageNum, 1, false);
            iLivePageSize = _is.Read(iLivePageSize, 2, false);
            iPresentFirstPageNum = _is.Read(iPresentFirstPageNum, 3, false);
            iPresentPageSize = _is.Read(iPresentPageSize, 4, false);
            iTerminalType = _is.Read(iTerminalType, 5, false);
            sKeyWord = _is.Read(sKeyWord, 6, false);
        }

        /// <summary>
        /// Prints each field as a named entry at _level. A struct has no single value, so tId gets
        /// a label line with an empty value and then prints its own fields at _level + 1; the
        /// null-conditional call skips that child when tId is null.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iLiveFirstPageNum, "iLiveFirstPageNum");
            _ds.Display(this.iLivePageSize, "iLivePageSize");
            _ds.Display(this.iPresentFirstPageNum, "iPresentFirstPageNum");
            _ds.Display(this.iPresentPageSize, "iPresentPageSize");
            _ds.Display(this.iTerminalType, "iTerminalType");
            _ds.Display(this.sKeyWord, "sKeyWord");
        }
    }

    /// <summary>
    /// Response of liveui.getResultByKeyWord.
    /// </summary>
    public sealed class GetResultByKeyWordRsp : JceStruct
    {
        /// <summary>
        /// The two totals are plain ints at tags 0 and 1, decoded separately from the lists;
        /// nothing in this type checks them against the list lengths.
        /// </summary>
        private int _iLiveTotalNum;
        private int _iPresentTotalNum;
        /// <summary>
        /// Lists start empty, so a response built in code writes empty vectors at tags 2–4 instead
        /// of null; ReadFrom replaces each list with the value Read returns.
        /// </summary>
        private List<SSGameInfo> _vGameInfo = new List<SSGameInfo>();
        private List<SSPresenterInfo> _vPresenterInfo = new List<SSPresenterInfo>();
        private List<LiveChannelInfo> _vSubChannelInfo = new List<LiveChannelInfo>();

        public int iLiveTotalNum { get { return this._iLiveTotalNum; } set { this._iLiveTotalNum = value; } }
        public int iPresentTotalNum { get { return this._iPresentTotalNum; } set { this._iPresentTotalNum = value; } }
        public List<SSGameInfo> vGameInfo { get { return this._vGameInfo; } set { this._vGameInfo = value; } }
        public List<SSPresenterInfo> vPresenterInfo { get { return this._vPresenterInfo; } set { this._vPresenterInfo = value; } }
        public List<LiveChannelInfo> vSubChannelInfo { get { return this._vSubChannelInfo; } set { this._vSubChannelInfo = value; } }

        /// <summary>
        /// Counts go out first at tags 0 and 1, then the game, presenter and sub-channel lists at
        /// tags 2, 3 and 4; ReadFrom uses the same numbers.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iLiveTotalNum, 0);
            _os.Write(iPresentTotalNum, 1);
            _os.Write(vGameInfo, 2);
            _os.Write(vPresenterInfo, 3);
            _os.Write(vSubChannelInfo, 4);
        }

        /// <summary>
        /// Mirrors WriteTo tag for tag; each list result is cast to its concrete List type because
        /// Read does not return it typed.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iLiveTotalNum = _is.Read(iLiveTotalNum, 0, false);
            iPresentTotalNum = _is.Read(iPresentTotalNum, 1, false);
            vGameInfo = (List<SSGameInfo>)_is.Read(vGameInfo, 2, false);
            vPresenterInfo = (List<SSPresenterInfo>)_is.Read(vPresenterInfo, 3, false);
            vSubChannelInfo = (List<LiveChannelInfo>)_is.Read(vSubChannelInfo, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iLiveTotalNum, "iLiveTotalNum");
            _ds.Display(this.iPresentTotalNum, "iPresentTotalNum");
            // Lists are handed whole to JceDisplayer, whereas the request's struct field is
            // expanded by calling its own Display.
            _ds.Display(this.vGameInfo, "vGameInfo");
            _ds.Display(this.vPresenterInfo, "vPresenterInfo");
            _ds.Display(this.vSubChannelInfo, "vSubChannelInfo");
        }
    }

    /// <summary>
    /// Nested in GetResultByKeyWordRsp.vGameInfo.
    /// </summary>
    public sealed class SSGameInfo : JceStruct
    {
        /// <summary>
        /// Pairs an int game id with a name; the same two fields with the same types reappear at
        /// tags 0 and 6 of the presenter and channel entries.
        /// </summary>
        private int _iGameId;
        private string _sGameName = "";

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public string sGameName { get { return this._sGameName; } set { this._sGameName = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(sGameName, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            sGameName = _is.Read(sGameName, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.sGameName, "sGameName");
        }
    }

    /// <summary>
    /// Nested in GetResultByKeyWordRsp.vPresenterInfo.
    /// </summary>
    public sealed class SSPresenterInfo : JceStruct
    {
        /// <summary>
        /// Nine fields: an int game id, four longs and four strings; the strings start empty so a
        /// new entry has no null text.
        /// </summary>
        private int _iGameId;
        private long _lAttendeeCount;
        private long _lPresenterId;
        private long _lSid;
        private long _lTid;
        private string _sAvatarUrl = "";
        private string _sGameName = "";
        private string _sLiveIntro = "";
        private string _sNickName = "";

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public long lAttendeeCount { get { return this._lAttendeeCount; } set { this._lAttendeeCount = value; } }
        public long lPresenterId { get { return this._lPresenterId; } set { this._lPresenterId = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public string sGameName { get { return this._sGameName; } set { this._sGameName = value; } }
        public string sLiveIntro { get { return this._sLiveIntro; } set { this._sLiveIntro = value; } }
        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }

        /// <summary>
        /// Tags 0 to 8 follow declaration order. The longs at tags 1–4 must stay long on both
        /// sides, since C# picks the Read and Write overloads from the argument's declared type.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(lAttendeeCount, 1);
            _os.Write(lPresenterId, 2);
            _os.Write(lSid, 3);
            _os.Write(lTid, 4);
            _os.Write(sAvatarUrl, 5, false);
            _os.Write(sGameName, 6, false);
            _os.Write(sLiveIntro, 7, false);
            _os.Write(sNickName, 8, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            lAttendeeCount = _is.Read(lAttendeeCount, 1, false);
            lPresenterId = _is.Read(lPresenterId, 2, false);
            lSid = _is.Read(lSid, 3, false);
            lTid = _is.Read(lTid, 4, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 5, false);
            sGameName = _is.Read(sGameName, 6, false);
            sLiveIntro = _is.Read(sLiveIntro, 7, false);
            sNickName = _is.Read(sNickName, 8, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.lAttendeeCount, "lAttendeeCount");
            _ds.Display(this.lPresenterId, "lPresenterId");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.sGameName, "sGameName");
            _ds.Display(this.sLiveIntro, "sLiveIntro");
            _ds.Display(this.sNickName, "sNickName");
        }
    }

    /// <summary>
    /// Nested in GetResultByKeyWordRsp.vSubChannelInfo.
    /// </summary>
    public sealed class LiveChannelInfo : JceStruct
    {
        /// <summary>
        /// Matches SSPresenterInfo in type at tags 0–8, but tag 2 is lPuid instead of lPresenterId,
        /// tag 8 is named sNick rather than sNickName, and an extra string sScreenshot sits at tag
        /// 9.
        /// </summary>
        private int _iGameId;
        private long _lAttendeeCount;
        private long _lPuid;
        private long _lSid;
        private long _lTid;
        private string _sAvatarUrl = "";
        private string _sGameName = "";
        private string _sLiveIntro = "";
        private string _sNick = "";
        private string _sScreenshot = "";

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public long lAttendeeCount { get { return this._lAttendeeCount; } set { this._lAttendeeCount = value; } }
        public long lPuid { get { return this._lPuid; } set { this._lPuid = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public string sGameName { get { return this._sGameName; } set { this._sGameName = value; } }
        public string sLiveIntro { get { return this._sLiveIntro; } set { this._sLiveIntro = value; } }
        public string sNick { get { return this._sNick; } set { this._sNick = value; } }
        public string sScreenshot { get { return this._sScreenshot; } set { this._sScreenshot = value; } }

        /// <summary>
        /// Writes tags 0 to 9 in declaration order; sScreenshot at tag 9 is the one field with no
        /// counterpart in SSPresenterInfo.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(lAttendeeCount, 1);
            _os.Write(lPuid, 2);
            _os.Write(lSid, 3);
            _os.Write(lTid, 4);
            _os.Write(sAvatarUrl, 5, false);
            _os.Write(sGameName, 6, false);
            _os.Write(sLiveIntro, 7, false);
            _os.Write(sNick, 8, false);
            _os.Write(sScreenshot, 9, false);
        }

        /// <summary>
        /// Reads the same ten tags in the same order as WriteTo, each paired with its current
        /// value.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            lAttendeeCount = _is.Read(lAttendeeCount, 1, false);
            lPuid = _is.Read(lPuid, 2, false);
            lSid = _is.Read(lSid, 3, false);
            lTid = _is.Read(lTid, 4, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 5, false);
            sGameName = _is.Read(sGameName, 6, false);
            sLiveIntro = _is.Read(sLiveIntro, 7, false);
            sNick = _is.Read(sNick, 8, false);
            sScreenshot = _is.Read(sScreenshot, 9, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.lAttendeeCount, "lAttendeeCount");
            _ds.Display(this.lPuid, "lPuid");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lTid, "lTid");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.sGameName, "sGameName");
            _ds.Display(this.sLiveIntro, "sLiveIntro");
            _ds.Display(this.sNick, "sNick");
            _ds.Display(this.sScreenshot, "sScreenshot");
        }
    }
}
