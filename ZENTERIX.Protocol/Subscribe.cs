/*
 * Holds the payloads for subscribing and for user relations. The subscribe and status requests
 * pair a Subscriber (tFrom) with an Activity (tTo), the list request names only a Subscriber, and
 * the relation requests name a target user by lUid. Responses carry a status and count, a list of
 * SubscribeUserItem, a nested relation value or count, or a message, and SubscribeInfoNotify
 * carries a single count. Each type writes fields under ascending tags and reads them under the
 * same tags, and each nested struct numbers its own fields from 0. SubscribeResp has no fields.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Nested in SubscribeReq.tFrom, SubscribeStatusReq.tFrom, SubscribeToListReq.tFrom.
    /// </summary>
    public sealed class Subscriber : JceStruct
    {
        /// <summary>
        /// Subscriber and Activity have the same layout, an int iType at tag 0 and a string sKey at
        /// tag 1, so their encodings look alike; as separate types, the compiler still stops one
        /// from being assigned where the other is declared.
        /// </summary>
        private int _iType;
        private string _sKey = "";

        public int iType { get { return this._iType; } set { this._iType = value; } }
        public string sKey { get { return this._sKey; } set { this._sKey = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iType, 0);
            _os.Write(sKey, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iType = _is.Read(iType, 0, false);
            sKey = _is.Read(sKey, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iType, "iType");
            _ds.Display(this.sKey, "sKey");
        }
    }

    /// <summary>
    /// Nested in SubscribeReq.tTo, SubscribeStatusReq.tTo, SubscribedCountReq.tTo.
    /// </summary>
    public sealed class Activity : JceStruct
    {
        /// <summary>
        /// Same fields, types and tags as Subscriber; only the C# type differs.
        /// </summary>
        private int _iType;
        private string _sKey = "";

        public int iType { get { return this._iType; } set { this._iType = value; } }
        public string sKey { get { return this._sKey; } set { this._sKey = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iType, 0);
            _os.Write(sKey, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iType = _is.Read(iType, 0, false);
            sKey = _is.Read(sKey, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iType, "iType");
            _ds.Display(this.sKey, "sKey");
        }
    }

    /// <summary>
    /// Request of liveui.subscribe.
    /// </summary>
    public sealed class SubscribeReq : JceStruct
    {
        /// <summary>
        /// All three struct fields start as fresh instances, so WriteTo on a new request has
        /// objects to encode at tags 0, 2 and 3.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iAction;
        private Subscriber _tFrom = new Subscriber();
        private Activity _tTo = new Activity();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iAction { get { return this._iAction; } set { this._iAction = value; } }
        public Subscriber tFrom { get { return this._tFrom; } set { this._tFrom = value; } }
        public Activity tTo { get { return this._tTo; } set { this._tTo = value; } }

        /// <summary>
        /// iAction sits at tag 1 between the user id and the two nested structs at tags 2 and 3.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iAction, 1);
            _os.Write(tFrom, 2);
            _os.Write(tTo, 3);
        }

        /// <summary>
        /// Struct results are cast back to their concrete types; iAction, an int, keeps its prior
        /// value if tag 1 is absent.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iAction = _is.Read(iAction, 1, false);
            tFrom = (Subscriber)_is.Read(tFrom, 2, false);
            tTo = (Activity)_is.Read(tTo, 3, false);
        }

        /// <summary>
        /// Each of the three nested structs gets a label line and then prints its fields at _level
        /// + 1; a property that is null prints only its label.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iAction, "iAction");
            _ds.Display("", "tFrom");
            this.tFrom?.Display(_os, _level + 1);
            _ds.Display("", "tTo");
            this.tTo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of liveui.subscribe.
    /// </summary>
    public sealed class SubscribeResp : JceStruct
    {
        /// <summary>
        /// WriteTo emits nothing and ReadFrom reads nothing, so this response carries no field
        /// data.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Request of liveui.getSubscribeStatus.
    /// </summary>
    public sealed class SubscribeStatusReq : JceStruct
    {
        /// <summary>
        /// Same contents as SubscribeReq without iAction, which shifts tFrom to tag 1 and tTo to
        /// tag 2; the two request types do not share tag numbers for these fields.
        /// </summary>
        private UserId _tId = new UserId();
        private Subscriber _tFrom = new Subscriber();
        private Activity _tTo = new Activity();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Subscriber tFrom { get { return this._tFrom; } set { this._tFrom = value; } }
        public Activity tTo { get { return this._tTo; } set { this._tTo = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(tFrom, 1);
            _os.Write(tTo, 2);
        }

        /// <summary>
        /// Reads tFrom from tag 1 and tTo from tag 2, matching this type's WriteTo rather than
        /// SubscribeReq's.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            tFrom = (Subscriber)_is.Read(tFrom, 1, false);
            tTo = (Activity)_is.Read(tTo, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display("", "tFrom");
            this.tFrom?.Display(_os, _level + 1);
            _ds.Display("", "tTo");
            this.tTo?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of liveui.getSubscribeStatus.
    /// </summary>
    public sealed class SubscribeStatusResp : JceStruct
    {
        /// <summary>
        /// Two ints at tags 0 and 1 that stay 0 when absent, so a missing iStatus cannot be told
        /// apart from a status of 0.
        /// </summary>
        private int _iStatus;
        private int _iSubscribedCount;

        public int iStatus { get { return this._iStatus; } set { this._iStatus = value; } }
        public int iSubscribedCount { get { return this._iSubscribedCount; } set { this._iSubscribedCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iStatus, 0);
            _os.Write(iSubscribedCount, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iStatus = _is.Read(iStatus, 0, false);
            iSubscribedCount = _is.Read(iSubscribedCount, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iStatus, "iStatus");
            _ds.Display(this.iSubscribedCount, "iSubscribedCount");
        }
    }

    /// <summary>
    /// Request of huyauserui.getSubscribeToUserList.
    /// </summary>
    public sealed class SubscribeToListReq : JceStruct
    {
        /// <summary>
        /// Carries only the subscriber side: tFrom at tag 1 after the UserId at tag 0, with no
        /// Activity.
        /// </summary>
        private UserId _tId = new UserId();
        private Subscriber _tFrom = new Subscriber();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Subscriber tFrom { get { return this._tFrom; } set { this._tFrom = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(tFrom, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            tFrom = (Subscriber)_is.Read(tFrom, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display("", "tFrom");
            this.tFrom?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Response of huyauserui.getSubscribeToUserList.
    /// </summary>
    public sealed class SubscribeToUserListRsp : JceStruct
    {
        /// <summary>
        /// Empty by default; ReadFrom replaces it with the list read from tag 0.
        /// </summary>
        private List<SubscribeUserItem> _vSubscribers = new List<SubscribeUserItem>();

        public List<SubscribeUserItem> vSubscribers { get { return this._vSubscribers; } set { this._vSubscribers = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vSubscribers, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vSubscribers = (List<SubscribeUserItem>)_is.Read(vSubscribers, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vSubscribers, "vSubscribers");
        }
    }

    /// <summary>
    /// Nested in SubscribeToUserListRsp.vSubscribers.
    /// </summary>
    public sealed class SubscribeUserItem : JceStruct
    {
        /// <summary>
        /// bLiving is a separate bool at tag 0, and WriteTo writes tLive whether or not bLiving is
        /// true, so nothing in this type ties the two together.
        /// </summary>
        private bool _bLiving;
        private GameLiveInfo _tLive = new GameLiveInfo();
        private UserProfile _tUserProfile = new UserProfile();

        public bool bLiving { get { return this._bLiving; } set { this._bLiving = value; } }
        public GameLiveInfo tLive { get { return this._tLive; } set { this._tLive = value; } }
        public UserProfile tUserProfile { get { return this._tUserProfile; } set { this._tUserProfile = value; } }

        /// <summary>
        /// bool at tag 0, then the GameLiveInfo and UserProfile structs at tags 1 and 2, each
        /// encoding its own fields from its own tag 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(bLiving, 0);
            _os.Write(tLive, 1);
            _os.Write(tUserProfile, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            bLiving = _is.Read(bLiving, 0, false);
            tLive = (GameLiveInfo)_is.Read(tLive, 1, false);
            tUserProfile = (UserProfile)_is.Read(tUserProfile, 2, false);
        }

        /// <summary>
        /// bLiving prints as a plain value; tLive and tUserProfile each get a label and then their
        /// own fields one level deeper.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.bLiving, "bLiving");
            _ds.Display("", "tLive");
            this.tLive?.Display(_os, _level + 1);
            _ds.Display("", "tUserProfile");
            this.tUserProfile?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Push 3104 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class SubscribeInfoNotify : JceStruct
    {
        /// <summary>
        /// A single int at tag 0; on decode it stays at its prior value if the tag is absent.
        /// </summary>
        private int _iToCount;

        public int iToCount { get { return this._iToCount; } set { this._iToCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iToCount, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iToCount = _is.Read(iToCount, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iToCount, "iToCount");
        }
    }

    /// <summary>
    /// Request of huyauserui.getRelation.
    /// </summary>
    public sealed class GetRelationReq : JceStruct
    {
        /// <summary>
        /// Targets one user by lUid at tag 1, after the caller's UserId at tag 0.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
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
    /// Response of huyauserui.getRelation.
    /// </summary>
    public sealed class GetRelationRsp : JceStruct
    {
        /// <summary>
        /// Sends the relation wrapped in a RelationItem at tag 0 rather than as a bare int, so
        /// decoding goes through RelationItem.ReadFrom.
        /// </summary>
        private RelationItem _tItem = new RelationItem();

        public RelationItem tItem { get { return this._tItem; } set { this._tItem = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tItem, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tItem = (RelationItem)_is.Read(tItem, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tItem");
            this.tItem?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in GetRelationRsp.tItem.
    /// </summary>
    public sealed class RelationItem : JceStruct
    {
        /// <summary>
        /// One int at tag 0 inside the nested struct; it stays 0 when the tag is absent.
        /// </summary>
        private int _iRelation;

        public int iRelation { get { return this._iRelation; } set { this._iRelation = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iRelation, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iRelation = _is.Read(iRelation, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iRelation, "iRelation");
        }
    }

    /// <summary>
    /// Request of huyauserui.getRelationCount.
    /// </summary>
    public sealed class RelationCountReq : JceStruct
    {
        /// <summary>
        /// iRelation takes tag 1 and lUid tag 2 here, whereas GetRelationReq puts lUid at tag 1, so
        /// the two requests are not interchangeable on the wire.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iRelation;
        private long _lUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iRelation { get { return this._iRelation; } set { this._iRelation = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iRelation, 1);
            _os.Write(lUid, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iRelation = _is.Read(iRelation, 1, false);
            lUid = _is.Read(lUid, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iRelation, "iRelation");
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Response of huyauserui.getRelationCount.
    /// </summary>
    public sealed class RelationCountRsp : JceStruct
    {
        /// <summary>
        /// Like GetRelationRsp, the value is wrapped in a nested struct at tag 0.
        /// </summary>
        private RelationCount _tCount = new RelationCount();

        public RelationCount tCount { get { return this._tCount; } set { this._tCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tCount, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tCount = (RelationCount)_is.Read(tCount, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tCount");
            this.tCount?.Display(_os, _level + 1);
        }
    }

    /// <summary>
    /// Nested in RelationCountRsp.tCount.
    /// </summary>
    public sealed class RelationCount : JceStruct
    {
        /// <summary>
        /// One int at tag 0; ReadFrom leaves 0 if the tag is absent.
        /// </summary>
        private int _iSubscribeFromCount;

        public int iSubscribeFromCount { get { return this._iSubscribeFromCount; } set { this._iSubscribeFromCount = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iSubscribeFromCount, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iSubscribeFromCount = _is.Read(iSubscribeFromCount, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iSubscribeFromCount, "iSubscribeFromCount");
        }
    }

    /// <summary>
    /// Request of huyauserui.addSubscribe; request of huyauserui.delSubscribe.
    /// </summary>
    public sealed class ModRelationReq : JceStruct
    {
        /// <summary>
        /// Same field types and tags as RelationCountReq, with iOp at tag 1 in place of iRelation.
        /// Both calls named above use this one type, so within the payload they can differ only in
        /// field values such as iOp.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iOp;
        private long _lUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iOp { get { return this._iOp; } set { this._iOp = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iOp, 1);
            _os.Write(lUid, 2);
        }

        /// <summary>
        /// iOp and lUid are read back as int and long from tags 1 and 2; either keeps its prior
        /// value when its tag is missing.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iOp = _is.Read(iOp, 1, false);
            lUid = _is.Read(lUid, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iOp, "iOp");
            _ds.Display(this.lUid, "lUid");
        }
    }

    /// <summary>
    /// Response of huyauserui.addSubscribe; response of huyauserui.delSubscribe.
    /// </summary>
    public sealed class ModRelationRsp : JceStruct
    {
        /// <summary>
        /// A single string at tag 0, empty by default.
        /// </summary>
        private string _sMessage = "";

        public string sMessage { get { return this._sMessage; } set { this._sMessage = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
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
}
