/*
 * Declares the tagged Wup.Jce structs for several calls: the home page data, a paged live list,
 * recommended themes, official activities, web recommended lives and the title-bar ads. Each
 * request carries the caller's UserId at tag 0; MGetLiveListReq and HotRecommendReq also send ints
 * after it. Each response wraps one or two lists of item structs. For every field, WriteTo and
 * ReadFrom share one tag number, so a struct written by one side decodes on the other. Display,
 * where a struct overrides it, prints the same fields as an indented tree. GetPcTermAdInfoReq and
 * GetPcTermAdInfoRsp override only WriteTo and ReadFrom.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.getMobileHomePageData.
    /// </summary>
    public sealed class MGetHomePageDataReq : JceStruct
    {
        /// <summary>
        /// The caller's UserId is the only field, so it alone makes up the home page request body.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // A single nested struct under tag 0. ReadFrom and Display use the same property, with
            // Display indenting the UserId one level below its label.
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
    /// Response of liveui.getMobileHomePageData.
    /// </summary>
    public sealed class MGetHomePageDataRsp : JceStruct
    {
        /// <summary>
        /// Banners sit at tag 0 and theme summaries at tag 1. BannerItem is also the element type
        /// of UserRecListRsp.vBanners, so its tags must stay stable for both calls.
        /// </summary>
        private List<BannerItem> _vBanner = new List<BannerItem>();
        private List<MHotRecTheme> _vHotRecThemes = new List<MHotRecTheme>();

        public List<BannerItem> vBanner { get { return this._vBanner; } set { this._vBanner = value; } }
        public List<MHotRecTheme> vHotRecThemes { get { return this._vHotRecThemes; } set { this._vHotRecThemes = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vBanner, 0);
            _os.Write(vHotRecThemes, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vBanner = (List<BannerItem>)_is.Read(vBanner, 0, false);
            vHotRecThemes = (List<MHotRecTheme>)_is.Read(vHotRecThemes, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vBanner, "vBanner");
            _ds.Display(this.vHotRecThemes, "vHotRecThemes");
        }
    }

    /// <summary>
    /// Nested in MGetHomePageDataRsp.vBanner, UserRecListRsp.vBanners.
    /// </summary>
    public sealed class BannerItem : JceStruct
    {
        /// <summary>
        /// Link at tag 0 and picture at tag 1, both starting as empty strings.
        /// </summary>
        private string _sUrl = "";
        private string _sImage = "";

        public string sUrl { get { return this._sUrl; } set { this._sUrl = value; } }
        public string sImage { get { return this._sImage; } set { this._sImage = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sUrl, 0, false);
            _os.Write(sImage, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sUrl = _is.Read(sUrl, 0, false);
            sImage = _is.Read(sImage, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sUrl, "sUrl");
            _ds.Display(this.sImage, "sImage");
        }
    }

    /// <summary>
    /// Nested in MGetHomePageDataRsp.vHotRecThemes.
    /// </summary>
    public sealed class MHotRecTheme : JceStruct
    {
        /// <summary>
        /// Id at tag 0 and name at tag 1. This is the element of the home page theme list and is a
        /// separate type from HotRecommendTheme.
        /// </summary>
        private int _iId;
        private string _sName = "";

        public int iId { get { return this._iId; } set { this._iId = value; } }
        public string sName { get { return this._sName; } set { this._sName = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iId, 0);
            _os.Write(sName, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iId = _is.Read(iId, 0, false);
            sName = _is.Read(sName, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iId, "iId");
            _ds.Display(this.sName, "sName");
        }
    }

    /// <summary>
    /// Request of liveui.getMLiveList.
    /// </summary>
    public sealed class MGetLiveListReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// Paging inputs are plain ints with no range checks here, so a zero or negative iPage or
        /// iPageSize is sent as given.
        /// </summary>
        private int _iPage;
        private int _iPageSize;
        private int _iSectionId;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iPage { get { return this._iPage; } set { this._iPage = value; } }
        public int iPageSize { get { return this._iPageSize; } set { this._iPageSize = value; } }
        public int iSectionId { get { return this._iSectionId; } set { this._iSectionId = value; } }

        /// <summary>
        /// Tags 0 to 3 in declaration order: user, page, page size, section. ReadFrom and Display
        /// follow the same order.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iPage, 1);
            _os.Write(iPageSize, 2);
            _os.Write(iSectionId, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iPage = _is.Read(iPage, 1, false);
            iPageSize = _is.Read(iPageSize, 2, false);
            iSectionId = _is.Read(iSectionId, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iPage, "iPage");
            _ds.Display(this.iPageSize, "iPageSize");
            _ds.Display(this.iSectionId, "iSectionId");
        }
    }

    /// <summary>
    /// Response of liveui.getMLiveList.
    /// </summary>
    public sealed class MGetLiveListRsp : JceStruct
    {
        /// <summary>
        /// A single list at tag 0; the page of results is whatever entries this list holds.
        /// </summary>
        private List<GameLiveInfo> _vLives = new List<GameLiveInfo>();

        public List<GameLiveInfo> vLives { get { return this._vLives; } set { this._vLives = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vLives, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vLives = (List<GameLiveInfo>)_is.Read(vLives, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vLives, "vLives");
        }
    }

    /// <summary>
    /// Nested in MGetLiveListRsp.vLives, UserProfile.tRecentLive, SubscribeUserItem.tLive.
    /// </summary>
    public sealed class GameLiveInfo : JceStruct
    {
        /// <summary>
        /// Thirteen fields at tags 0 to 12 in declaration order. The ids lChannelId, lSubchannel
        /// and lUid are 64-bit longs, while iAttendeeCount, iGameId and iStartTime are 32-bit ints.
        /// </summary>
        private int _iAttendeeCount;
        private int _iGameId;
        private long _lChannelId;
        private long _lSubchannel;
        private long _lUid;
        private string _sAvatarUrl = "";
        private string _sGameName = "";
        private string _sGameShortName = "";
        private string _sLiveDesc = "";
        private string _sNick = "";
        private string _sTraceId = "";
        private string _sVideoCaptureUrl = "";
        private int _iStartTime;

        public int iAttendeeCount { get { return this._iAttendeeCount; } set { this._iAttendeeCount = value; } }
        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public long lChannelId { get { return this._lChannelId; } set { this._lChannelId = value; } }
        public long lSubchannel { get { return this._lSubchannel; } set { this._lSubchannel = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public string sGameName { get { return this._sGameName; } set { this._sGameName = value; } }
        public string sGameShortName { get { return this._sGameShortName; } set { this._sGameShortName = value; } }
        public string sLiveDesc { get { return this._sLiveDesc; } set { this._sLiveDesc = value; } }
        public string sNick { get { return this._sNick; } set { this._sNick = value; } }
        public string sTraceId { get { return this._sTraceId; } set { this._sTraceId = value; } }
        public string sVideoCaptureUrl { get { return this._sVideoCaptureUrl; } set { this._sVideoCaptureUrl = value; } }
        public int iStartTime { get { return this._iStartTime; } set { this._iStartTime = value; } }

        /// <summary>
        /// Writes every tag from 0 to 12, the strings with the extra false argument. Adding a field
        /// means taking tag 13 and adding matching lines to ReadFrom and Display.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iAttendeeCount, 0);
            _os.Write(iGameId, 1);
            _os.Write(lChannelId, 2);
            _os.Write(lSubchannel, 3);
            _os.Write(lUid, 4);
            _os.Write(sAvatarUrl, 5, false);
            _os.Write(sGameName, 6, false);
            _os.Write(sGameShortName, 7, false);
            _os.Write(sLiveDesc, 8, false);
            _os.Write(sNick, 9, false);
            _os.Write(sTraceId, 10, false);
            _os.Write(sVideoCaptureUrl, 11, false);
            _os.Write(iStartTime, 12);
        }

        /// <summary>
        /// Reads the thirteen tags back in the same ascending order and with the same numbers. Any
        /// mismatch with WriteTo would put a value under the wrong property.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iAttendeeCount = _is.Read(iAttendeeCount, 0, false);
            iGameId = _is.Read(iGameId, 1, false);
            lChannelId = _is.Read(lChannelId, 2, false);
            lSubchannel = _is.Read(lSubchannel, 3, false);
            lUid = _is.Read(lUid, 4, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 5, false);
            sGameName = _is.Read(sGameName, 6, false);
            sGameShortName = _is.Read(sGameShortName, 7, false);
            sLiveDesc = _is.Read(sLiveDesc, 8, false);
            sNick = _is.Read(sNick, 9, false);
            sTraceId = _is.Read(sTraceId, 10, false);
            sVideoCaptureUrl = _is.Read(sVideoCaptureUrl, 11, false);
            iStartTime = _is.Read(iStartTime, 12, false);
        }

        /// <summary>
        /// None of the fields is a nested struct, so all thirteen print at the same indent, in tag
        /// order.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iAttendeeCount, "iAttendeeCount");
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.lChannelId, "lChannelId");
            _ds.Display(this.lSubchannel, "lSubchannel");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.sGameName, "sGameName");
            _ds.Display(this.sGameShortName, "sGameShortName");
            _ds.Display(this.sLiveDesc, "sLiveDesc");
            _ds.Display(this.sNick, "sNick");
            _ds.Display(this.sTraceId, "sTraceId");
            _ds.Display(this.sVideoCaptureUrl, "sVideoCaptureUrl");
            _ds.Display(this.iStartTime, "iStartTime");
        }
    }

    /// <summary>
    /// Request of mobileui.getRecThemeList.
    /// </summary>
    public sealed class HotRecommendReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// iReqType and iThemeCount are sent as given at tags 1 and 2. Nothing here compares
        /// iThemeCount with how many entries come back in HotRecommendRsp.vThemes.
        /// </summary>
        private int _iReqType;
        private int _iThemeCount;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iReqType { get { return this._iReqType; } set { this._iReqType = value; } }
        public int iThemeCount { get { return this._iThemeCount; } set { this._iThemeCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iReqType, 1);
            _os.Write(iThemeCount, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iReqType = _is.Read(iReqType, 1, false);
            iThemeCount = _is.Read(iThemeCount, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iReqType, "iReqType");
            _ds.Display(this.iThemeCount, "iThemeCount");
        }
    }

    /// <summary>
    /// Response of mobileui.getRecThemeList.
    /// </summary>
    public sealed class HotRecommendRsp : JceStruct
    {
        /// <summary>
        /// A single list at tag 0 whose element is HotRecommendTheme.
        /// </summary>
        private List<HotRecommendTheme> _vThemes = new List<HotRecommendTheme>();

        public List<HotRecommendTheme> vThemes { get { return this._vThemes; } set { this._vThemes = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vThemes, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vThemes = (List<HotRecommendTheme>)_is.Read(vThemes, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vThemes, "vThemes");
        }
    }

    /// <summary>
    /// Nested in HotRecommendRsp.vThemes.
    /// </summary>
    public sealed class HotRecommendTheme : JceStruct
    {
        /// <summary>
        /// Writes no tags, so each element of HotRecommendRsp.vThemes is encoded as a struct with
        /// no fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of mobileui.getOfficalActivityInfo.
    /// </summary>
    public sealed class GetOfficalActivityInfoReq : JceStruct
    {
        /// <summary>
        /// As in the home page request, the UserId is the only field and goes at tag 0.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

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
    /// Response of mobileui.getOfficalActivityInfo.
    /// </summary>
    public sealed class GetOfficalActivityInfoRsp : JceStruct
    {
        /// <summary>
        /// A single list at tag 0. Each OfficalActivityInfo holds only an image URL string.
        /// </summary>
        private List<OfficalActivityInfo> _vActivity = new List<OfficalActivityInfo>();

        public List<OfficalActivityInfo> vActivity { get { return this._vActivity; } set { this._vActivity = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vActivity, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vActivity = (List<OfficalActivityInfo>)_is.Read(vActivity, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vActivity, "vActivity");
        }
    }

    /// <summary>
    /// Nested in GetOfficalActivityInfoRsp.vActivity.
    /// </summary>
    public sealed class OfficalActivityInfo : JceStruct
    {
        private string _sImageUrl = "";

        public string sImageUrl { get { return this._sImageUrl; } set { this._sImageUrl = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // The lone string goes at tag 0, and ReadFrom and Display use the same property.
            _os.Write(sImageUrl, 0, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sImageUrl = _is.Read(sImageUrl, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sImageUrl, "sImageUrl");
        }
    }

    /// <summary>
    /// Request of mobileui.getWebRecLiveList.
    /// </summary>
    public sealed class GetWebRecLiveListReq : JceStruct
    {
        /// <summary>
        /// The UserId is the only field, at tag 0, the same shape as the other single-field
        /// requests in this file.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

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
    /// Response of mobileui.getWebRecLiveList.
    /// </summary>
    public sealed class GetWebRecLiveListRsp : JceStruct
    {
        /// <summary>
        /// The recommended lives arrive as one list at tag 0.
        /// </summary>
        private List<WebRecLiveInfo> _vWebRecLive = new List<WebRecLiveInfo>();

        public List<WebRecLiveInfo> vWebRecLive { get { return this._vWebRecLive; } set { this._vWebRecLive = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vWebRecLive, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vWebRecLive = (List<WebRecLiveInfo>)_is.Read(vWebRecLive, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vWebRecLive, "vWebRecLive");
        }
    }

    /// <summary>
    /// Nested in GetWebRecLiveListRsp.vWebRecLive.
    /// </summary>
    public sealed class WebRecLiveInfo : JceStruct
    {
        /// <summary>
        /// Three longs at tags 0 to 2, then two strings at tags 3 and 4. This is a separate,
        /// smaller struct from GameLiveInfo, and its tags do not line up: lUid is tag 0 here but
        /// tag 4 there.
        /// </summary>
        private long _lUid;
        private long _lChannel;
        private long _lLiveChannel;
        private string _sPic = "";
        private string _sScreenshot = "";

        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public long lChannel { get { return this._lChannel; } set { this._lChannel = value; } }
        public long lLiveChannel { get { return this._lLiveChannel; } set { this._lLiveChannel = value; } }
        public string sPic { get { return this._sPic; } set { this._sPic = value; } }
        public string sScreenshot { get { return this._sScreenshot; } set { this._sScreenshot = value; } }

        /// <summary>
        /// lChannel and lLiveChannel are written as separate values. Nothing here relates one to
        /// the other or to GameLiveInfo's channel fields.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(lChannel, 1);
            _os.Write(lLiveChannel, 2);
            _os.Write(sPic, 3, false);
            _os.Write(sScreenshot, 4, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
            lChannel = _is.Read(lChannel, 1, false);
            lLiveChannel = _is.Read(lLiveChannel, 2, false);
            sPic = _is.Read(sPic, 3, false);
            sScreenshot = _is.Read(sScreenshot, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.lChannel, "lChannel");
            _ds.Display(this.lLiveChannel, "lLiveChannel");
            _ds.Display(this.sPic, "sPic");
            _ds.Display(this.sScreenshot, "sScreenshot");
        }
    }

    /// <summary>
    /// Element of GetPcTermAdInfoRsp.vAdInfo: action URL at tag 0, title at tag 1.
    /// </summary>
    public sealed class LiveListAdInfo : JceStruct
    {
        private string _sActionUrl = "";
        private string _sTitle = "";

        public string sActionUrl { get { return this._sActionUrl; } set { this._sActionUrl = value; } }
        public string sTitle { get { return this._sTitle; } set { this._sTitle = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sActionUrl, 0, false);
            _os.Write(sTitle, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sActionUrl = _is.Read(sActionUrl, 0, false);
            sTitle = _is.Read(sTitle, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sActionUrl, "sActionUrl");
            _ds.Display(this.sTitle, "sTitle");
        }
    }

    /// <summary>
    /// Request of liveui.getPcTermAdInfo (the title bar's ads).
    /// </summary>
    public sealed class GetPcTermAdInfoReq : JceStruct
    {
        /// <summary>
        /// The UserId at tag 0 is the only field. This struct and its response override only
        /// WriteTo and ReadFrom, so there is no per-field Display for either of them.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        /// <summary>
        /// The same tag 0 used by ReadFrom below; there is no Display override to keep in step.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
        }
    }

    /// <summary>
    /// Response of liveui.getPcTermAdInfo.
    /// </summary>
    public sealed class GetPcTermAdInfoRsp : JceStruct
    {
        /// <summary>
        /// The ad list travels at tag 0, and each entry is a LiveListAdInfo with a title and an
        /// action URL.
        /// </summary>
        private List<LiveListAdInfo> _vAdInfo = new List<LiveListAdInfo>();

        public List<LiveListAdInfo> vAdInfo { get { return this._vAdInfo; } set { this._vAdInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vAdInfo, 0);
        }

        /// <summary>
        /// The list read is cast back to List&lt;LiveListAdInfo&gt;, so the element type written
        /// under tag 0 must be LiveListAdInfo on both sides.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            vAdInfo = (List<LiveListAdInfo>)_is.Read(vAdInfo, 0, false);
        }
    }
}
