/*
 * Defines the JCE message bodies for changing and listing auditors, querying auditor roles, the
 * auditor pushes and muting a room user. Every class here keeps private fields behind plain
 * properties and implements WriteTo, ReadFrom and Display. WriteTo emits each field under a fixed
 * ascending tag, ReadFrom reads the same tags back as optional, and Display prints labelled fields
 * through JceDisplayer. Each request class carries a nested UserId on tag 0, which is serialized
 * through its own WriteTo and displayed one level deeper. AuditorEnterLiveNotice is both a push
 * body and the getAuditorRole response, so its tag layout serves both uses.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of (default servant).alterAuditor.
    /// </summary>
    public sealed class AlterAuditorReq : JceStruct
    {
        /// <summary>
        /// The caller's UserId on tag 0 starts as a new instance, so the struct read and the nested
        /// display always have an object unless a caller assigns null.
        /// </summary>
        private UserId _tId = new UserId();
        /// <summary>
        /// iAction on tag 1 is a plain int. The target auditor and the presenter follow as longs on
        /// tags 2 and 3.
        /// </summary>
        private int _iAction;
        private long _lAuditorUid;
        private long _lPresenterUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iAction { get { return this._iAction; } set { this._iAction = value; } }
        public long lAuditorUid { get { return this._lAuditorUid; } set { this._lAuditorUid = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }

        /// <summary>
        /// Writes tId, iAction, lAuditorUid and lPresenterUid under tags 0 to 3. The two uid fields
        /// are both longs, so swapping their tags would go unnoticed by the type system.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iAction, 1);
            _os.Write(lAuditorUid, 2);
            _os.Write(lPresenterUid, 3);
        }

        /// <summary>
        /// Reads tags 0 to 3 in order. Only the UserId result needs a cast.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iAction = _is.Read(iAction, 1, false);
            lAuditorUid = _is.Read(lAuditorUid, 2, false);
            lPresenterUid = _is.Read(lPresenterUid, 3, false);
        }

        /// <summary>
        /// The tId label line is printed with an empty value even when tId is null. Only the nested
        /// dump is skipped by ?..
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iAction, "iAction");
            _ds.Display(this.lAuditorUid, "lAuditorUid");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
        }
    }

    /// <summary>
    /// Response of (default servant).alterAuditor.
    /// </summary>
    public sealed class AlterAuditorRsp : JceStruct
    {
        /// <summary>
        /// A return code on tag 0 and a message on tag 1. MuteRoomUserRsp uses the same two-field
        /// layout.
        /// </summary>
        private int _iRetCode;
        private string _sMsg = "";

        public int iRetCode { get { return this._iRetCode; } set { this._iRetCode = value; } }
        public string sMsg { get { return this._sMsg; } set { this._sMsg = value; } }

        /// <summary>
        /// iRetCode goes under tag 0 and sMsg under tag 1 through the string overload with false.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iRetCode, 0);
            _os.Write(sMsg, 1, false);
        }

        /// <summary>
        /// Reads the code and message back from tags 0 and 1, passing the current values to pick
        /// the int and string overloads.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iRetCode = _is.Read(iRetCode, 0, false);
            sMsg = _is.Read(sMsg, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iRetCode, "iRetCode");
            _ds.Display(this.sMsg, "sMsg");
        }
    }

    /// <summary>
    /// Push 10040 (WSPushMessage.sMsg); response of (default servant).getAuditorRole; response of liveui.getAuditorRole.
    /// </summary>
    public sealed class AuditorEnterLiveNotice : JceStruct
    {
        /// <summary>
        /// Six fields on tags 0 to 5: a bool, two ints, two longs and the string sSendMessageTips.
        /// The same layout serves the push and both getAuditorRole responses named in the summary.
        /// </summary>
        private bool _bSendMessagePopUp;
        private int _iSendMessagePopUpAmtTime;
        private int _iUserType;
        private long _lSubcid;
        private long _lUid;
        private string _sSendMessageTips = "";

        public bool bSendMessagePopUp { get { return this._bSendMessagePopUp; } set { this._bSendMessagePopUp = value; } }
        public int iSendMessagePopUpAmtTime { get { return this._iSendMessagePopUpAmtTime; } set { this._iSendMessagePopUpAmtTime = value; } }
        public int iUserType { get { return this._iUserType; } set { this._iUserType = value; } }
        public long lSubcid { get { return this._lSubcid; } set { this._lSubcid = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sSendMessageTips { get { return this._sSendMessageTips; } set { this._sSendMessageTips = value; } }

        /// <summary>
        /// Any tag change here also changes how the getAuditorRole responses decode, since they
        /// share this class.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(bSendMessagePopUp, 0);
            _os.Write(iSendMessagePopUpAmtTime, 1);
            _os.Write(iUserType, 2);
            _os.Write(lSubcid, 3);
            _os.Write(lUid, 4);
            _os.Write(sSendMessageTips, 5, false);
        }

        /// <summary>
        /// The bool on tag 0 is read through the bool overload chosen by the passed
        /// bSendMessagePopUp value. The other fields follow in tag order 1 to 5.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            bSendMessagePopUp = _is.Read(bSendMessagePopUp, 0, false);
            iSendMessagePopUpAmtTime = _is.Read(iSendMessagePopUpAmtTime, 1, false);
            iUserType = _is.Read(iUserType, 2, false);
            lSubcid = _is.Read(lSubcid, 3, false);
            lUid = _is.Read(lUid, 4, false);
            sSendMessageTips = _is.Read(sSendMessageTips, 5, false);
        }

        /// <summary>
        /// Prints all six fields flat. This class has no nested struct.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.bSendMessagePopUp, "bSendMessagePopUp");
            _ds.Display(this.iSendMessagePopUpAmtTime, "iSendMessagePopUpAmtTime");
            _ds.Display(this.iUserType, "iUserType");
            _ds.Display(this.lSubcid, "lSubcid");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sSendMessageTips, "sSendMessageTips");
        }
    }

    /// <summary>
    /// Nested in GetAuditorListRsp.vAuditorItem.
    /// </summary>
    public sealed class AuditorItem : JceStruct
    {
        /// <summary>
        /// The only field, on tag 0. One AuditorItem stands for one entry of
        /// GetAuditorListRsp.vAuditorItem.
        /// </summary>
        private long _lUid;

        public long lUid { get { return this._lUid; } set { this._lUid = value; } }

        /// <summary>
        /// Writes the single uid under tag 0. The enclosing list write calls this once per element.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
        }

        /// <summary>
        /// Called for each list element while GetAuditorListRsp.ReadFrom decodes tag 0.
        /// </summary>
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
    /// Push 10041 (WSPushMessage.sMsg).
    /// </summary>
    public sealed class AuditorRoleChangeNotice : JceStruct
    {
        /// <summary>
        /// Eight fields on tags 0 to 7: two bools, two ints, two longs and two strings, in
        /// declaration order.
        /// </summary>
        private bool _bPopUp;
        private bool _bSendMessagePopUp;
        private int _iNewUserType;
        private int _iSendMessagePopUpAmtTime;
        private long _lSubcid;
        private long _lUid;
        private string _sSendMessageTips = "";
        private string _sSystemTips = "";

        public bool bPopUp { get { return this._bPopUp; } set { this._bPopUp = value; } }
        public bool bSendMessagePopUp { get { return this._bSendMessagePopUp; } set { this._bSendMessagePopUp = value; } }
        public int iNewUserType { get { return this._iNewUserType; } set { this._iNewUserType = value; } }
        public int iSendMessagePopUpAmtTime { get { return this._iSendMessagePopUpAmtTime; } set { this._iSendMessagePopUpAmtTime = value; } }
        public long lSubcid { get { return this._lSubcid; } set { this._lSubcid = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sSendMessageTips { get { return this._sSendMessageTips; } set { this._sSendMessageTips = value; } }
        public string sSystemTips { get { return this._sSystemTips; } set { this._sSystemTips = value; } }

        /// <summary>
        /// Both bools come first on tags 0 and 1. A writer or reader that swaps them would exchange
        /// bPopUp and bSendMessagePopUp without any type error.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(bPopUp, 0);
            _os.Write(bSendMessagePopUp, 1);
            _os.Write(iNewUserType, 2);
            _os.Write(iSendMessagePopUpAmtTime, 3);
            _os.Write(lSubcid, 4);
            _os.Write(lUid, 5);
            _os.Write(sSendMessageTips, 6, false);
            _os.Write(sSystemTips, 7, false);
        }

        /// <summary>
        /// Reads tags 0 to 7 in the order they were written, with every field optional.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            bPopUp = _is.Read(bPopUp, 0, false);
            bSendMessagePopUp = _is.Read(bSendMessagePopUp, 1, false);
            iNewUserType = _is.Read(iNewUserType, 2, false);
            iSendMessagePopUpAmtTime = _is.Read(iSendMessagePopUpAmtTime, 3, false);
            lSubcid = _is.Read(lSubcid, 4, false);
            lUid = _is.Read(lUid, 5, false);
            sSendMessageTips = _is.Read(sSendMessageTips, 6, false);
            sSystemTips = _is.Read(sSystemTips, 7, false);
        }

        /// <summary>
        /// Prints the eight fields flat at the given level, in tag order.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.bPopUp, "bPopUp");
            _ds.Display(this.bSendMessagePopUp, "bSendMessagePopUp");
            _ds.Display(this.iNewUserType, "iNewUserType");
            _ds.Display(this.iSendMessagePopUpAmtTime, "iSendMessagePopUpAmtTime");
            _ds.Display(this.lSubcid, "lSubcid");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sSendMessageTips, "sSendMessageTips");
            _ds.Display(this.sSystemTips, "sSystemTips");
        }
    }

    /// <summary>
    /// Request of (default servant).getAuditorList.
    /// </summary>
    public sealed class GetAuditorListReq : JceStruct
    {
        /// <summary>
        /// The nested UserId on tag 0, followed by the presenter uid on tag 1. The request has no
        /// other fields.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lPresenterUid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }

        /// <summary>
        /// Writes the UserId struct under tag 0 through its own WriteTo, then lPresenterUid under
        /// tag 1.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lPresenterUid, 1);
        }

        /// <summary>
        /// Tag 0 is cast back to UserId. Tag 1 reads as a long.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lPresenterUid = _is.Read(lPresenterUid, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lPresenterUid, "lPresenterUid");
        }
    }

    /// <summary>
    /// Response of (default servant).getAuditorList.
    /// </summary>
    public sealed class GetAuditorListRsp : JceStruct
    {
        /// <summary>
        /// Starts empty, so a presenter with no auditors still serializes a list. Each element
        /// decodes through AuditorItem.ReadFrom.
        /// </summary>
        private List<AuditorItem> _vAuditorItem = new List<AuditorItem>();

        public List<AuditorItem> vAuditorItem { get { return this._vAuditorItem; } set { this._vAuditorItem = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vAuditorItem, 0);
        }

        /// <summary>
        /// The existing List&lt;AuditorItem&gt; tells the stream what element type to build, and
        /// the object result is cast back.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            vAuditorItem = (List<AuditorItem>)_is.Read(vAuditorItem, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vAuditorItem, "vAuditorItem");
        }
    }

    /// <summary>
    /// Request of (default servant).getAuditorRole; request of liveui.getAuditorRole.
    /// </summary>
    public sealed class GetAuditorRoleReq : JceStruct
    {
        /// <summary>
        /// tId on tag 0, then three longs on tags 1 to 3. The same class is the request body for
        /// both getAuditorRole calls named in the summary.
        /// </summary>
        private UserId _tId = new UserId();
        private long _lPresenterUid;
        private long _lSubcid;
        private long _lTid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lSubcid { get { return this._lSubcid; } set { this._lSubcid = value; } }
        public long lTid { get { return this._lTid; } set { this._lTid = value; } }

        /// <summary>
        /// Writes tags 0 to 3 in order. Its reply is decoded into AuditorEnterLiveNotice.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lPresenterUid, 1);
            _os.Write(lSubcid, 2);
            _os.Write(lTid, 3);
        }

        /// <summary>
        /// Casts tag 0 back to UserId. The three long tags read through the long overload.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lPresenterUid = _is.Read(lPresenterUid, 1, false);
            lSubcid = _is.Read(lSubcid, 2, false);
            lTid = _is.Read(lTid, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lSubcid, "lSubcid");
            _ds.Display(this.lTid, "lTid");
        }
    }

    /// <summary>
    /// Request of (default servant).muteRoomUser.
    /// </summary>
    public sealed class MuteRoomUserReq : JceStruct
    {
        /// <summary>
        /// Nine fields on tags 0 to 8: the nested UserId, three ints, three longs and the two
        /// strings sReason and sText.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iMutedAction;
        private int _iMutedTime;
        private int _iReasonType;
        private long _lPresenterUid;
        private long _lSubcid;
        private long _lUid;
        private string _sReason = "";
        private string _sText = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iMutedAction { get { return this._iMutedAction; } set { this._iMutedAction = value; } }
        public int iMutedTime { get { return this._iMutedTime; } set { this._iMutedTime = value; } }
        public int iReasonType { get { return this._iReasonType; } set { this._iReasonType = value; } }
        public long lPresenterUid { get { return this._lPresenterUid; } set { this._lPresenterUid = value; } }
        public long lSubcid { get { return this._lSubcid; } set { this._lSubcid = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sReason { get { return this._sReason; } set { this._sReason = value; } }
        public string sText { get { return this._sText; } set { this._sText = value; } }

        /// <summary>
        /// Tag order follows declaration order. The two strings close the layout on tags 7 and 8
        /// through the string overload with false.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iMutedAction, 1);
            _os.Write(iMutedTime, 2);
            _os.Write(iReasonType, 3);
            _os.Write(lPresenterUid, 4);
            _os.Write(lSubcid, 5);
            _os.Write(lUid, 6);
            _os.Write(sReason, 7, false);
            _os.Write(sText, 8, false);
        }

        /// <summary>
        /// Reads tags 0 to 8 back as optional, casting only the UserId.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iMutedAction = _is.Read(iMutedAction, 1, false);
            iMutedTime = _is.Read(iMutedTime, 2, false);
            iReasonType = _is.Read(iReasonType, 3, false);
            lPresenterUid = _is.Read(lPresenterUid, 4, false);
            lSubcid = _is.Read(lSubcid, 5, false);
            lUid = _is.Read(lUid, 6, false);
            sReason = _is.Read(sReason, 7, false);
            sText = _is.Read(sText, 8, false);
        }

        /// <summary>
        /// Prints the empty-valued tId label and the UserId one level deeper, then the eight
        /// remaining fields at the base level.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iMutedAction, "iMutedAction");
            _ds.Display(this.iMutedTime, "iMutedTime");
            _ds.Display(this.iReasonType, "iReasonType");
            _ds.Display(this.lPresenterUid, "lPresenterUid");
            _ds.Display(this.lSubcid, "lSubcid");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sReason, "sReason");
            _ds.Display(this.sText, "sText");
        }
    }

    /// <summary>
    /// Response of (default servant).muteRoomUser.
    /// </summary>
    public sealed class MuteRoomUserRsp : JceStruct
    {
        /// <summary>
        /// Same layout as AlterAuditorRsp: an int return code on tag 0 and a message string on tag
        /// 1.
        /// </summary>
        private int _iRetCode;
        private string _sMsg = "";

        public int iRetCode { get { return this._iRetCode; } set { this._iRetCode = value; } }
        public string sMsg { get { return this._sMsg; } set { this._sMsg = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iRetCode, 0);
            _os.Write(sMsg, 1, false);
        }

        /// <summary>
        /// Reads the code and message from tags 0 and 1. An instance that is never read keeps 0 and
        /// "".
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iRetCode = _is.Read(iRetCode, 0, false);
            sMsg = _is.Read(sMsg, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iRetCode, "iRetCode");
            _ds.Display(this.sMsg, "sMsg");
        }
    }
}
