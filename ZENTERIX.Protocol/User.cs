/*
 * Defines the tag-numbered Jce structs for profile lookups, level info, a user-info lookup by id
 * and a property update. Each struct writes its members under fixed tags in WriteTo, reads the
 * same tags back in the same order in ReadFrom, and prints an indented dump in Display.
 * UserProfile groups UserBase, PresenterBase and GameLiveInfo, and both profile responses embed
 * it, so a change to its tags reaches both replies. Most requests here put a UserId at tag 0 ahead
 * of their own arguments; GetWebdbUserInfoReq carries only a bare lUid.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Nested in GetUserLevelInfoRsp.tUserProfile, GetUserProfileRsp.tUserProfile, SubscribeUserItem.tUserProfile.
    /// </summary>
    public sealed class UserProfile : JceStruct
    {
        /// <summary>
        /// Nested structs start as fresh instances, so a new UserProfile can be written or
        /// displayed before every part is filled. The setters still accept null, which is why
        /// Display guards each nested struct with ?.
        /// </summary>
        private UserBase _tUserBase = new UserBase();
        private PresenterBase _tPresenterBase = new PresenterBase();
        private GameLiveInfo _tRecentLive = new GameLiveInfo();

        public UserBase tUserBase { get { return this._tUserBase; } set { this._tUserBase = value; } }
        public PresenterBase tPresenterBase { get { return this._tPresenterBase; } set { this._tPresenterBase = value; } }
        public GameLiveInfo tRecentLive { get { return this._tRecentLive; } set { this._tRecentLive = value; } }

        /// <summary>
        /// Tags 0, 1 and 2 are the wire contract with the peer. Renumbering a member here without
        /// the same change in ReadFrom, and on the other end, makes its data land in another member
        /// or be skipped.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserBase, 0);
            _os.Write(tPresenterBase, 1);
            _os.Write(tRecentLive, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each Read is given the current member as the value to return when the tag is absent;
            // the false marks the field as optional. The returned object is then cast back to the
            // member's type.
            tUserBase = (UserBase)_is.Read(tUserBase, 0, false);
            tPresenterBase = (PresenterBase)_is.Read(tPresenterBase, 1, false);
            tRecentLive = (GameLiveInfo)_is.Read(tRecentLive, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            // For each nested struct, Display writes a label line with an empty value and then
            // lets the struct print itself one level deeper. A null nested struct leaves only its
            // label.
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserBase");
            this.tUserBase?.Display(_os, _level + 1);
            _ds.Display("", "tPresenterBase");
            this.tPresenterBase?.Display(_os, _level + 1);
            _ds.Display("", "tRecentLive");
            this.tRecentLive?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in UserProfile.tUserBase.
    /// </summary>
    public sealed class UserBase : JceStruct
    {
        /// <summary>
        /// Strings start empty rather than null, and numbers start at 0. A UserBase that is never
        /// read from the stream therefore displays 0 and empty strings, not nulls.
        /// </summary>
        private long _lUid;
        private string _sNickName = "";
        private string _sAvatarUrl = "";
        private int _iGender;
        private long _lUserExp;
        private string _sSign = "";

        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sNickName { get { return this._sNickName; } set { this._sNickName = value; } }
        public string sAvatarUrl { get { return this._sAvatarUrl; } set { this._sAvatarUrl = value; } }
        public int iGender { get { return this._iGender; } set { this._iGender = value; } }
        public long lUserExp { get { return this._lUserExp; } set { this._lUserExp = value; } }
        public string sSign { get { return this._sSign; } set { this._sSign = value; } }

        /// <summary>
        /// Tags run 0 to 5 in declaration order, and ReadFrom follows the same order. A new member
        /// should take the next free tag, 6, rather than shifting existing numbers, which the peer
        /// still expects.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(sNickName, 1, false);
            _os.Write(sAvatarUrl, 2, false);
            _os.Write(iGender, 3);
            _os.Write(lUserExp, 4);
            _os.Write(sSign, 5, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // A missing tag keeps the current value. Reading into a reused instance therefore
            // leaves the previous message's values in any field the new message omits. For
            // example, with lUserExp at 500 and no tag 4 in the input, lUserExp stays 500.
            lUid = _is.Read(lUid, 0, false);
            sNickName = _is.Read(sNickName, 1, false);
            sAvatarUrl = _is.Read(sAvatarUrl, 2, false);
            iGender = _is.Read(iGender, 3, false);
            lUserExp = _is.Read(lUserExp, 4, false);
            sSign = _is.Read(sSign, 5, false);
        }

        /// <summary>
        /// Fields are listed in tag order, one per line, at the caller's indentation level. Nothing
        /// nests below this struct.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sNickName, "sNickName");
            _ds.Display(this.sAvatarUrl, "sAvatarUrl");
            _ds.Display(this.iGender, "iGender");
            _ds.Display(this.lUserExp, "lUserExp");
            _ds.Display(this.sSign, "sSign");
        }
    }

    /// <summary>
    /// Nested in UserProfile.tPresenterBase.
    /// </summary>
    public sealed class PresenterBase : JceStruct
    {
        /// <summary>
        /// The presenter name takes tag 0 here, while UserBase opens with its id. Each struct
        /// numbers its tags from 0 on its own, so tag numbers mean nothing outside their struct.
        /// </summary>
        private string _sPresenterName = "";
        private int _iCertified;
        private int _iFreeze;

        public string sPresenterName { get { return this._sPresenterName; } set { this._sPresenterName = value; } }
        public int iCertified { get { return this._iCertified; } set { this._iCertified = value; } }
        public int iFreeze { get { return this._iFreeze; } set { this._iFreeze = value; } }

        /// <summary>
        /// iCertified and iFreeze are plain ints on the wire. This code gives them no fixed set of
        /// values and checks none.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sPresenterName, 0, false);
            _os.Write(iCertified, 1);
            _os.Write(iFreeze, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Both ints fall back to their current values, 0 on a fresh instance, when tags 1 and
            // 2 are absent.
            sPresenterName = _is.Read(sPresenterName, 0, false);
            iCertified = _is.Read(iCertified, 1, false);
            iFreeze = _is.Read(iFreeze, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sPresenterName, "sPresenterName");
            _ds.Display(this.iCertified, "iCertified");
            _ds.Display(this.iFreeze, "iFreeze");
        }
    }

    /// <summary>
    /// Request of huyauserui.getUserProfile.
    /// </summary>
    public sealed class GetUserProfileReq : JceStruct
    {
        /// <summary>
        /// tId at tag 0 and lUid at tag 1 are independent members. Setting tId.lUid leaves this
        /// lUid unchanged, and the reverse holds too, so a caller must fill each one it wants on
        /// the wire.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // The nested UserId is written as one struct under tag 0, and its own tags 0 to 4 sit
            // inside it.
            _os.Write(tId, 0);
            _os.Write(lUid, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lUid = _is.Read(lUid, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Response of huyauserui.getUserProfile.
    /// </summary>
    public sealed class GetUserProfileRsp : JceStruct
    {
        /// <summary>
        /// Starts as an empty UserProfile, so WriteTo and Display have a nested struct to work with
        /// before any reply is read.
        /// </summary>
        private UserProfile _tUserProfile = new UserProfile();

        public UserProfile tUserProfile { get { return this._tUserProfile; } set { this._tUserProfile = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserProfile, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The whole profile arrives under tag 0. A reply without that tag leaves the existing
            // UserProfile instance, and any values it already held, in place.
            tUserProfile = (UserProfile)_is.Read(tUserProfile, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserProfile");
            this.tUserProfile?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Request of mobileui.getUserLevelInfo.
    /// </summary>
    public sealed class GetUserLevelInfoReq : JceStruct
    {
        /// <summary>
        /// The only member is the caller's UserId at tag 0; there is no target-user argument.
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
    /// Response of mobileui.getUserLevelInfo.
    /// </summary>
    public sealed class GetUserLevelInfoRsp : JceStruct
    {
        /// <summary>
        /// lNextLevelExp takes tag 0 and the profile moves to tag 1, unlike GetUserProfileRsp,
        /// where the profile sits at tag 0. Bytes from one response decoded with the other class
        /// will not find the profile under the tag the class expects.
        /// </summary>
        private long _lNextLevelExp;
        private UserProfile _tUserProfile = new UserProfile();

        public long lNextLevelExp { get { return this._lNextLevelExp; } set { this._lNextLevelExp = value; } }
        public UserProfile tUserProfile { get { return this._tUserProfile; } set { this._tUserProfile = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lNextLevelExp, 0);
            _os.Write(tUserProfile, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lNextLevelExp = _is.Read(lNextLevelExp, 0, false);
            tUserProfile = (UserProfile)_is.Read(tUserProfile, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // The scalar comes first and the profile follows, indented one level, in the same
            // order as the tags.
            _ds.Display(this.lNextLevelExp, "lNextLevelExp");
            _ds.Display("", "tUserProfile");
            this.tUserProfile?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Request of liveui.getWebdbUserInfo.
    /// </summary>
    public sealed class GetWebdbUserInfoReq : JceStruct
    {
        /// <summary>
        /// This request carries no UserId, only lUid at tag 0, so nothing identifying the caller
        /// goes out with it.
        /// </summary>
        private long _lUid;

        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Response of liveui.getWebdbUserInfo.
    /// </summary>
    public sealed class GetWebdbUserInfoRsp : JceStruct
    {
        private WebdbUserInfo _tUserInfo = new WebdbUserInfo();

        public WebdbUserInfo tUserInfo { get { return this._tUserInfo; } set { this._tUserInfo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tUserInfo, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The nested WebdbUserInfo sits alone under tag 0. A reply without it keeps the
            // instance the field started with.
            tUserInfo = (WebdbUserInfo)_is.Read(tUserInfo, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tUserInfo");
            this.tUserInfo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in GetWebdbUserInfoRsp.tUserInfo.
    /// </summary>
    public sealed class WebdbUserInfo : JceStruct
    {
        /// <summary>
        /// Both strings start empty and fall back to their current values when tags 0 or 1 are
        /// missing.
        /// </summary>
        private string _sNick = "";
        private string _sHdlogo = "";

        public string sNick { get { return this._sNick; } set { this._sNick = value; } }
        public string sHdlogo { get { return this._sHdlogo; } set { this._sHdlogo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sNick, 0, false);
            _os.Write(sHdlogo, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sNick = _is.Read(sNick, 0, false);
            sHdlogo = _is.Read(sHdlogo, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sNick, "sNick");
            _ds.Display(this.sHdlogo, "sHdlogo");
        }
    }

    /// <summary>
    /// Request of huyauserui.setYYUserInfo.
    /// </summary>
    public sealed class SetYYUserInfoReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// Maps int keys to string values and starts empty. This code attaches no meaning to any
        /// key; whatever pairs the caller adds go out under tag 1 as one map.
        /// </summary>
        private Dictionary<int, string> _mProps = new Dictionary<int, string>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Dictionary<int, string> mProps { get { return this._mProps; } set { this._mProps = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(mProps, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            // The current dictionary is passed as the value to return when tag 1 is absent, and
            // the result is cast back to Dictionary<int, string>.
            mProps = (Dictionary<int, string>)_is.Read(mProps, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            // string.Join calls ToString on each KeyValuePair, so a map holding 1→"a" and 2→"b"
            // prints as "[1, a],[2, b]" on a single line rather than as nested entries.
            _ds.Display(string.Join(",", this.mProps), "mProps");
        }
    }
}
