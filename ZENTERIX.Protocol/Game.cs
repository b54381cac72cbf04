/*
 * Defines the tagged Wup.Jce structs for two game calls: a recommendation list fetched for one
 * game, and the full catalogue of games grouped by category. Each struct keeps private fields
 * behind plain properties. WriteTo emits the fields under fixed numeric tags, ReadFrom reads them
 * back under the same tags, and Display prints them as an indented tree. Requests and responses
 * nest. UserRecListRsp holds lists of BannerItem, FilterTag and UserRecItem, and
 * GetAllCategoryGameRsp reaches GameFixInfo through AllGameMd5Info and MapGameFixInfo. Field
 * initialisers give each new instance empty strings, empty lists and fresh nested structs instead
 * of nulls.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of mobileui.getRecListByGame.
    /// </summary>
    public sealed class UserRecListReq : JceStruct
    {
        /// <summary>
        /// Starts as a fresh UserId, so WriteTo has a struct to emit under tag 0 even when the
        /// caller never assigns one.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iContentType;
        private int _iGameId;
        private string _sFilterTagId = "";
        private LocationPos _tLocation = new LocationPos();
        /// <summary>
        /// Raw byte list sent under tag 5 and carried as is. UserRecListRsp has its own vContext
        /// under tag 2, so code that moves bytes between the two must match them by property, not
        /// by tag number.
        /// </summary>
        private List<byte> _vContext = new List<byte>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iContentType { get { return this._iContentType; } set { this._iContentType = value; } }
        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public string sFilterTagId { get { return this._sFilterTagId; } set { this._sFilterTagId = value; } }
        public LocationPos tLocation { get { return this._tLocation; } set { this._tLocation = value; } }
        public List<byte> vContext { get { return this._vContext; } set { this._vContext = value; } }

        /// <summary>
        /// Writes each property under its own tag, 0 to 5 in ascending order. A peer matches fields
        /// by these numbers, not by their order in the class. Renumbering or reusing a tag
        /// therefore breaks decoding on the other side, and a new field needs the next free tag (6)
        /// in WriteTo, ReadFrom and Display alike.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iContentType, 1);
            _os.Write(iGameId, 2);
            _os.Write(sFilterTagId, 3, false);
            _os.Write(tLocation, 4);
            _os.Write(vContext, 5);
        }

        /// <summary>
        /// Reads each tag back with the same number WriteTo used, passing the current value in as
        /// the template for the read. The false flag marks each tag as not required. Struct and
        /// list reads come back as object and are cast to the property type, so each cast must name
        /// the type written under that tag.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iContentType = _is.Read(iContentType, 1, false);
            iGameId = _is.Read(iGameId, 2, false);
            sFilterTagId = _is.Read(sFilterTagId, 3, false);
            tLocation = (LocationPos)_is.Read(tLocation, 4, false);
            vContext = (List<byte>)_is.Read(vContext, 5, false);
        }

        /// <summary>
        /// Appends a readable dump at indent _level. Scalars and lists go straight to JceDisplayer.
        /// Each nested struct instead gets an empty labelled line, then prints its own fields one
        /// level deeper. The ?. skips that nested dump when the property was set to null.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iContentType, "iContentType");
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.sFilterTagId, "sFilterTagId");
            _ds.Display("", "tLocation");
            this.tLocation?.Display(_os, _level + 1);
            _ds.Display(this.vContext, "vContext");
        }
    }

    /// <summary>
    /// Response of mobileui.getRecListByGame.
    /// </summary>
    public sealed class UserRecListRsp : JceStruct
    {
        /// <summary>
        /// BannerItem is the same type MGetHomePageDataRsp.vBanner uses, so any change to its tags
        /// affects both calls.
        /// </summary>
        private List<BannerItem> _vBanners = new List<BannerItem>();
        private List<FilterTag> _vChildFilterTags = new List<FilterTag>();
        private List<byte> _vContext = new List<byte>();
        private List<UserRecItem> _vItems = new List<UserRecItem>();

        public List<BannerItem> vBanners { get { return this._vBanners; } set { this._vBanners = value; } }
        public List<FilterTag> vChildFilterTags { get { return this._vChildFilterTags; } set { this._vChildFilterTags = value; } }
        public List<byte> vContext { get { return this._vContext; } set { this._vContext = value; } }
        public List<UserRecItem> vItems { get { return this._vItems; } set { this._vItems = value; } }

        /// <summary>
        /// Tags 0 to 3 follow the order banners, child filter tags, context bytes, items. ReadFrom
        /// must use the same numbers for each property.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vBanners, 0);
            _os.Write(vChildFilterTags, 1);
            _os.Write(vContext, 2);
            _os.Write(vItems, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vBanners = (List<BannerItem>)_is.Read(vBanners, 0, false);
            vChildFilterTags = (List<FilterTag>)_is.Read(vChildFilterTags, 1, false);
            vContext = (List<byte>)_is.Read(vContext, 2, false);
            vItems = (List<UserRecItem>)_is.Read(vItems, 3, false);
        }

        /// <summary>
        /// All four members are lists, so each is handed straight to JceDisplayer without the
        /// label-then-indent pattern used for single nested structs.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vBanners, "vBanners");
            _ds.Display(this.vChildFilterTags, "vChildFilterTags");
            _ds.Display(this.vContext, "vContext");
            _ds.Display(this.vItems, "vItems");
        }
    }

    /// <summary>
    /// Nested in UserRecListRsp.vItems.
    /// </summary>
    public sealed class UserRecItem : JceStruct
    {
        /// <summary>
        /// The corner mark list takes tag 0, ahead of all the string fields.
        /// </summary>
        private List<CornerMark> _vCornerMarks = new List<CornerMark>();
        private string _sNickName = "";
        private string _sCoverUrl = "";
        /// <summary>
        /// Same property name as UserRecListReq.iContentType but sent at tag 3 instead of 1;
        /// nothing in these structs ties the two values together.
        /// </summary>
        private int _iContentType;
        private string _sAction = "";
        private string _sTitle = "";
        private string _sAvatar = "";

        public List<CornerMark> vCornerMarks { get { return this._vCornerMarks; } set { this._vCornerMarks = value; } }
        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }
        public string sCoverUrl { get { return this._sCoverUrl; } set { this._sCoverUrl = value; } }
        public int iContentType { get { return this._iContentType; } set { this._iContentType = value; } }
        public string sAction { get { return this._sAction; } set { this._sAction = value; } }
        public string sTitle { get { return this._sTitle; } set { this._sTitle = value; } }
        public string sAvatar { get { return this._sAvatar; } set { this._sAvatar = value; } }

        /// <summary>
        /// Tags 0 to 6 in declaration order. The int iContentType at tag 3 sits between the
        /// strings, so the tag numbers, not the types, decide where each value lands.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vCornerMarks, 0);
            _os.Write(sNickName, 1, false);
            _os.Write(sCoverUrl, 2, false);
            _os.Write(iContentType, 3);
            _os.Write(sAction, 4, false);
            _os.Write(sTitle, 5, false);
            _os.Write(sAvatar, 6, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vCornerMarks = (List<CornerMark>)_is.Read(vCornerMarks, 0, false);
            sNickName = _is.Read(sNickName, 1, false);
            sCoverUrl = _is.Read(sCoverUrl, 2, false);
            iContentType = _is.Read(iContentType, 3, false);
            sAction = _is.Read(sAction, 4, false);
            sTitle = _is.Read(sTitle, 5, false);
            sAvatar = _is.Read(sAvatar, 6, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vCornerMarks, "vCornerMarks");
            _ds.Display(this.sNickName, "sNickName");
            _ds.Display(this.sCoverUrl, "sCoverUrl");
            _ds.Display(this.iContentType, "iContentType");
            _ds.Display(this.sAction, "sAction");
            _ds.Display(this.sTitle, "sTitle");
            _ds.Display(this.sAvatar, "sAvatar");
        }
    }

    /// <summary>
    /// Nested in UserRecItem.vCornerMarks.
    /// </summary>
    public sealed class CornerMark : JceStruct
    {
        /// <summary>
        /// A CornerMark is only an int at tag 0 and a string at tag 1; nothing here limits the
        /// range of iPos.
        /// </summary>
        private int _iPos;
        private string _sText = "";

        public int iPos { get { return this._iPos; } set { this._iPos = value; } }
        public string sText { get { return this._sText; } set { this._sText = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iPos, 0);
            _os.Write(sText, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iPos = _is.Read(iPos, 0, false);
            sText = _is.Read(sText, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iPos, "iPos");
            _ds.Display(this.sText, "sText");
        }
    }

    /// <summary>
    /// Nested in UserRecListRsp.vChildFilterTags.
    /// </summary>
    public sealed class FilterTag : JceStruct
    {
        /// <summary>
        /// Refers to another tag by its string id. FilterTag only stores the id and performs no
        /// lookup of the parent.
        /// </summary>
        private string _sParentTagId = "";
        private string _sId = "";
        private string _sName = "";

        public string sParentTagId { get { return this._sParentTagId; } set { this._sParentTagId = value; } }
        public string sId { get { return this._sId; } set { this._sId = value; } }
        public string sName { get { return this._sName; } set { this._sName = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sParentTagId, 0, false);
            _os.Write(sId, 1, false);
            _os.Write(sName, 2, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sParentTagId = _is.Read(sParentTagId, 0, false);
            sId = _is.Read(sId, 1, false);
            sName = _is.Read(sName, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sParentTagId, "sParentTagId");
            _ds.Display(this.sId, "sId");
            _ds.Display(this.sName, "sName");
        }
    }

    /// <summary>
    /// Nested in UserRecListReq.tLocation.
    /// </summary>
    public sealed class LocationPos : JceStruct
    {
        /// <summary>
        /// Writes no tags, so the tLocation slot of UserRecListReq at tag 4 carries a struct with
        /// no fields inside.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getAllCategoryGame.
    /// </summary>
    public sealed class GetAllCategoryGameReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// String sent at tag 1 beside the UserId; this struct neither computes nor checks its
        /// contents.
        /// </summary>
        private string _sMd5 = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(sMd5, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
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
    /// Response of liveui.getAllCategoryGame.
    /// </summary>
    public sealed class GetAllCategoryGameRsp : JceStruct
    {
        /// <summary>
        /// The game table sits three levels deep: tAllGameMd5Info, then tMapGameFixInfo, then the
        /// mGameFixInfo dictionary. Each level starts as a fresh instance, so the chain has no null
        /// links until a caller or a read replaces one.
        /// </summary>
        private AllGameMd5Info _tAllGameMd5Info = new AllGameMd5Info();
        private List<CategoryInfo> _vCategoryInfo = new List<CategoryInfo>();

        public AllGameMd5Info tAllGameMd5Info { get { return this._tAllGameMd5Info; } set { this._tAllGameMd5Info = value; } }
        public List<CategoryInfo> vCategoryInfo { get { return this._vCategoryInfo; } set { this._vCategoryInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tAllGameMd5Info, 0);
            _os.Write(vCategoryInfo, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tAllGameMd5Info = (AllGameMd5Info)_is.Read(tAllGameMd5Info, 0, false);
            vCategoryInfo = (List<CategoryInfo>)_is.Read(vCategoryInfo, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // Only the nested struct gets the label-then-indent treatment; the category list goes
            // straight to JceDisplayer.
            _ds.Display("", "tAllGameMd5Info");
            this.tAllGameMd5Info?.Display(_os, _level + 1);
            _ds.Display(this.vCategoryInfo, "vCategoryInfo");
        }
    }

    /// <summary>
    /// Nested in GetAllCategoryGameRsp.tAllGameMd5Info.
    /// </summary>
    public sealed class AllGameMd5Info : JceStruct
    {
        private MapGameFixInfo _tMapGameFixInfo = new MapGameFixInfo();

        public MapGameFixInfo tMapGameFixInfo { get { return this._tMapGameFixInfo; } set { this._tMapGameFixInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tMapGameFixInfo, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tMapGameFixInfo = (MapGameFixInfo)_is.Read(tMapGameFixInfo, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tMapGameFixInfo");
            this.tMapGameFixInfo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in AllGameMd5Info.tMapGameFixInfo.
    /// </summary>
    public sealed class MapGameFixInfo : JceStruct
    {
        /// <summary>
        /// Dictionary keyed by int. The key is written separately from each GameFixInfo, whose own
        /// iGameId is a second value that nothing here compares with the key. For example, key 5
        /// can map to a value with iGameId 7, and both numbers are written and read back unchanged.
        /// </summary>
        private Dictionary<int, GameFixInfo> _mGameFixInfo = new Dictionary<int, GameFixInfo>();

        public Dictionary<int, GameFixInfo> mGameFixInfo { get { return this._mGameFixInfo; } set { this._mGameFixInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(mGameFixInfo, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The existing dictionary is passed in so the reader has a pattern for the key and
            // value types, and the cast restores the concrete Dictionary type.
            mGameFixInfo = (Dictionary<int, GameFixInfo>)_is.Read(mGameFixInfo, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // Unlike the other Display methods, the map is flattened with string.Join, which calls
            // ToString on each KeyValuePair. Two entries print on one line as "[key, value],[key,
            // value]", each value shown through its own ToString and not indented under the label.
            _ds.Display(string.Join(",", this.mGameFixInfo), "mGameFixInfo");
        }
    }

    /// <summary>
    /// Nested in MapGameFixInfo.mGameFixInfo.
    /// </summary>
    public sealed class GameFixInfo : JceStruct
    {
        private int _iGameId;
        private string _sGameFullName = "";

        public int iGameId { get { return this._iGameId; } set { this._iGameId = value; } }
        public string sGameFullName { get { return this._sGameFullName; } set { this._sGameFullName = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(sGameFullName, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            sGameFullName = _is.Read(sGameFullName, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iGameId, "iGameId");
            _ds.Display(this.sGameFullName, "sGameFullName");
        }
    }

    /// <summary>
    /// Nested in GetAllCategoryGameRsp.vCategoryInfo.
    /// </summary>
    public sealed class CategoryInfo : JceStruct
    {
        /// <summary>
        /// A category carries only game ids, through GameChangeInfo. The full names in this
        /// response live in GameFixInfo.sGameFullName inside tAllGameMd5Info.
        /// </summary>
        private string _sCategoryName = "";
        private List<GameChangeInfo> _vCategoryGameList = new List<GameChangeInfo>();

        public string sCategoryName { get { return this._sCategoryName; } set { this._sCategoryName = value; } }
        public List<GameChangeInfo> vCategoryGameList { get { return this._vCategoryGameList; } set { this._vCategoryGameList = value; } }

        /// <summary>
        /// Name at tag 0, game id list at tag 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sCategoryName, 0, false);
            _os.Write(vCategoryGameList, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sCategoryName = _is.Read(sCategoryName, 0, false);
            vCategoryGameList = (List<GameChangeInfo>)_is.Read(vCategoryGameList, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sCategoryName, "sCategoryName");
            _ds.Display(this.vCategoryGameList, "vCategoryGameList");
        }
    }

    /// <summary>
    /// Nested in CategoryInfo.vCategoryGameList.
    /// </summary>
    public sealed class GameChangeInfo : JceStruct
    {
        /// <summary>
        /// The only field, a single int at tag 0; it is the element type of
        /// CategoryInfo.vCategoryGameList.
        /// </summary>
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
}
