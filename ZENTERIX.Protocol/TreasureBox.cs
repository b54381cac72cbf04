/*
 * Defines the JCE-encoded request and response messages for a box-prize feature: reading a user's
 * box state, sending a finished-task notice, and claiming a box prize. Each class keeps private
 * fields behind plain properties. WriteTo emits the fields under fixed numeric tags, ReadFrom
 * decodes the same tags back into the properties, and Display renders them as indented text.
 * GetUserBoxInfoRsp embeds six BoxTaskInfo records, so its WriteTo, ReadFrom and Display call into
 * each record's own methods. The two nine-field request classes share one tag layout but are
 * separate types, so editing one leaves the other unchanged.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of huyauserui.awardBoxPrize.
    /// </summary>
    public sealed class AwardBoxPrizeReq : JceStruct
    {
        /// <summary>
        /// Starts as a fresh instance rather than null, so WriteTo always has a struct to encode at
        /// tag 0 and ReadFrom has an instance of the right type to pass to the stream.
        /// </summary>
        private UserId _tId = new UserId();
        private float _fVersion;
        private int _iFromType;
        private int _iTaskId;
        private long _lSid;
        private long _lSubSid;
        /// <summary>
        /// Strings start empty rather than null, so a field the caller never set goes out as an
        /// empty string.
        /// </summary>
        private string _sMd5 = "";
        private string _sPassport = "";
        private string _sTime = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public float fVersion { get { return this._fVersion; } set { this._fVersion = value; } }
        public int iFromType { get { return this._iFromType; } set { this._iFromType = value; } }
        public int iTaskId { get { return this._iTaskId; } set { this._iTaskId = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }
        public string sPassport { get { return this._sPassport; } set { this._sPassport = value; } }
        public string sTime { get { return this._sTime; } set { this._sTime = value; } }

        /// <summary>
        /// The fields go out under tags 0 to 8 in ascending order. The peer identifies each value
        /// by its tag, not by its name, so renumbering or reusing a tag breaks compatibility with
        /// whatever reads this message.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(fVersion, 1);
            _os.Write(iFromType, 2);
            _os.Write(iTaskId, 3);
            _os.Write(lSid, 4);
            _os.Write(lSubSid, 5);
            _os.Write(sMd5, 6, false);
            _os.Write(sPassport, 7, false);
            _os.Write(sTime, 8, false);
        }

        /// <summary>
        /// Each Read passes the field's current value with required set to false, so a tag missing
        /// from the input leaves that value as it was. For example, a message without tag 3 leaves
        /// iTaskId at 0 on a new instance. The tag numbers must match those used in WriteTo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // The struct overload of Read returns a general type, so the result is cast back to
            // UserId. The current instance passed in tells the stream which struct type to decode.
            tId = (UserId)_is.Read(tId, 0, false);
            fVersion = _is.Read(fVersion, 1, false);
            iFromType = _is.Read(iFromType, 2, false);
            iTaskId = _is.Read(iTaskId, 3, false);
            lSid = _is.Read(lSid, 4, false);
            lSubSid = _is.Read(lSubSid, 5, false);
            sMd5 = _is.Read(sMd5, 6, false);
            sPassport = _is.Read(sPassport, 7, false);
            sTime = _is.Read(sTime, 8, false);
        }

        /// <summary>
        /// Scalar fields print as label and value at _level. A nested struct prints its label with
        /// an empty value, and its own fields follow one level deeper.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            // When tId is null, the null-conditional call skips the nested output and only the
            // label above appears.
            this.tId?.Display(_os, _level + 1);
            // The float is converted with ToString(), which follows the current culture, so 1.5
            // can print as "1,5" on a culture that uses a comma as the decimal separator.
            _ds.Display(this.fVersion.ToString(), "fVersion");
            _ds.Display(this.iFromType, "iFromType");
            _ds.Display(this.iTaskId, "iTaskId");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.sMd5, "sMd5");
            _ds.Display(this.sPassport, "sPassport");
            _ds.Display(this.sTime, "sTime");
        }
    }

    /// <summary>
    /// Response of huyauserui.awardBoxPrize.
    /// </summary>
    public sealed class AwardBoxPrizeRsp : JceStruct
    {
        /// <summary>
        /// All four fields default to 0, which is also what ReadFrom leaves for any tag absent from
        /// the reply.
        /// </summary>
        private int _iCount;
        private int _iItemType;
        private int _iRspCode;
        private int _iTaskId;

        public int iCount { get { return this._iCount; } set { this._iCount = value; } }
        public int iItemType { get { return this._iItemType; } set { this._iItemType = value; } }
        public int iRspCode { get { return this._iRspCode; } set { this._iRspCode = value; } }
        public int iTaskId { get { return this._iTaskId; } set { this._iTaskId = value; } }

        /// <summary>
        /// Tags are numbered per struct, not per call, so iTaskId travels as tag 3 here but as tag
        /// 1 in FinishTaskNoticeRsp.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iCount, 0);
            _os.Write(iItemType, 1);
            _os.Write(iRspCode, 2);
            _os.Write(iTaskId, 3);
        }

        /// <summary>
        /// Decoding follows the same tag order 0 to 3 as WriteTo, and no tag is required.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iCount = _is.Read(iCount, 0, false);
            iItemType = _is.Read(iItemType, 1, false);
            iRspCode = _is.Read(iRspCode, 2, false);
            iTaskId = _is.Read(iTaskId, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iCount, "iCount");
            _ds.Display(this.iItemType, "iItemType");
            _ds.Display(this.iRspCode, "iRspCode");
            _ds.Display(this.iTaskId, "iTaskId");
        }
    }

    /// <summary>
    /// Nested in GetUserBoxInfoRsp.tTask1, GetUserBoxInfoRsp.tTask2, GetUserBoxInfoRsp.tTask3, ....
    /// </summary>
    public sealed class BoxTaskInfo : JceStruct
    {
        /// <summary>
        /// Tags 0 to 2 are numbered within this struct. They are independent of the slot tag (1 to
        /// 6) under which GetUserBoxInfoRsp embeds it.
        /// </summary>
        private int _iItemCount;
        private int _iItemType;
        private int _iStat;

        public int iItemCount { get { return this._iItemCount; } set { this._iItemCount = value; } }
        public int iItemType { get { return this._iItemType; } set { this._iItemType = value; } }
        public int iStat { get { return this._iStat; } set { this._iStat = value; } }

        /// <summary>
        /// Writes the three counters in tag order. When the record sits inside GetUserBoxInfoRsp,
        /// these tags are enclosed in that message's slot tag.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iItemCount, 0);
            _os.Write(iItemType, 1);
            _os.Write(iStat, 2);
        }

        /// <summary>
        /// A record that arrives without some tags keeps the prior values of those fields; on a new
        /// instance that is 0.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iItemCount = _is.Read(iItemCount, 0, false);
            iItemType = _is.Read(iItemType, 1, false);
            iStat = _is.Read(iStat, 2, false);
        }

        /// <summary>
        /// Prints at the _level it is given, which GetUserBoxInfoRsp sets one deeper than its own.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iItemCount, "iItemCount");
            _ds.Display(this.iItemType, "iItemType");
            _ds.Display(this.iStat, "iStat");
        }
    }

    /// <summary>
    /// Request of huyauserui.finishTaskNotice.
    /// </summary>
    public sealed class FinishTaskNoticeReq : JceStruct
    {
        /// <summary>
        /// Field set, defaults and tags 0 to 8 are identical to AwardBoxPrizeReq, so both requests
        /// are filled in the same way by callers.
        /// </summary>
        private UserId _tId = new UserId();
        private float _fVersion;
        private int _iFromType;
        private int _iTaskId;
        private long _lSid;
        private long _lSubSid;
        private string _sMd5 = "";
        private string _sPassport = "";
        private string _sTime = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public float fVersion { get { return this._fVersion; } set { this._fVersion = value; } }
        public int iFromType { get { return this._iFromType; } set { this._iFromType = value; } }
        public int iTaskId { get { return this._iTaskId; } set { this._iTaskId = value; } }
        public long lSid { get { return this._lSid; } set { this._lSid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }
        public string sPassport { get { return this._sPassport; } set { this._sPassport = value; } }
        public string sTime { get { return this._sTime; } set { this._sTime = value; } }

        /// <summary>
        /// The tag order here must match the one in ReadFrom below, since each side locates values
        /// by tag.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(fVersion, 1);
            _os.Write(iFromType, 2);
            _os.Write(iTaskId, 3);
            _os.Write(lSid, 4);
            _os.Write(lSubSid, 5);
            _os.Write(sMd5, 6, false);
            _os.Write(sPassport, 7, false);
            _os.Write(sTime, 8, false);
        }

        /// <summary>
        /// The optional reads let a partial message decode without error; the fields it omits keep
        /// their current values.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            fVersion = _is.Read(fVersion, 1, false);
            iFromType = _is.Read(iFromType, 2, false);
            iTaskId = _is.Read(iTaskId, 3, false);
            lSid = _is.Read(lSid, 4, false);
            lSubSid = _is.Read(lSubSid, 5, false);
            sMd5 = _is.Read(sMd5, 6, false);
            sPassport = _is.Read(sPassport, 7, false);
            sTime = _is.Read(sTime, 8, false);
        }

        /// <summary>
        /// Same layout as the AwardBoxPrizeReq output, with tId nested one level deeper than the
        /// scalar fields.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.fVersion.ToString(), "fVersion");
            _ds.Display(this.iFromType, "iFromType");
            _ds.Display(this.iTaskId, "iTaskId");
            _ds.Display(this.lSid, "lSid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.sMd5, "sMd5");
            _ds.Display(this.sPassport, "sPassport");
            _ds.Display(this.sTime, "sTime");
        }
    }

    /// <summary>
    /// Response of huyauserui.finishTaskNotice.
    /// </summary>
    public sealed class FinishTaskNoticeRsp : JceStruct
    {
        /// <summary>
        /// Both fields start at 0, and ReadFrom keeps 0 for either tag missing from the reply.
        /// </summary>
        private int _iRspCode;
        private int _iTaskId;

        public int iRspCode { get { return this._iRspCode; } set { this._iRspCode = value; } }
        public int iTaskId { get { return this._iTaskId; } set { this._iTaskId = value; } }

        /// <summary>
        /// Only two tags, 0 and 1, are used in this reply.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iRspCode, 0);
            _os.Write(iTaskId, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iRspCode = _is.Read(iRspCode, 0, false);
            iTaskId = _is.Read(iTaskId, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iRspCode, "iRspCode");
            _ds.Display(this.iTaskId, "iTaskId");
        }
    }

    /// <summary>
    /// Request of huyauserui.getUserBoxInfo.
    /// </summary>
    public sealed class GetUserBoxInfoReq : JceStruct
    {
        /// <summary>
        /// The whole request is this one UserId. A fresh instance keeps WriteTo from encoding a
        /// missing struct when the caller sets nothing.
        /// </summary>
        private UserId _tId = new UserId();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }

        /// <summary>
        /// The message body is the single nested struct at tag 0.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // The cast restores the UserId type from the general result of the struct read.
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
    /// Response of huyauserui.getUserBoxInfo.
    /// </summary>
    public sealed class GetUserBoxInfoRsp : JceStruct
    {
        /// <summary>
        /// Encoded first, at tag 0, ahead of the six task slots.
        /// </summary>
        private long _lUid;
        /// <summary>
        /// Each slot gets its own BoxTaskInfo instance, so none starts null and no two slots share
        /// an object.
        /// </summary>
        private BoxTaskInfo _tTask1 = new BoxTaskInfo();
        private BoxTaskInfo _tTask2 = new BoxTaskInfo();
        private BoxTaskInfo _tTask3 = new BoxTaskInfo();
        private BoxTaskInfo _tTask4 = new BoxTaskInfo();
        private BoxTaskInfo _tTask5 = new BoxTaskInfo();
        private BoxTaskInfo _tTask6 = new BoxTaskInfo();

        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public BoxTaskInfo tTask1 { get { return this._tTask1; } set { this._tTask1 = value; } }
        public BoxTaskInfo tTask2 { get { return this._tTask2; } set { this._tTask2 = value; } }
        public BoxTaskInfo tTask3 { get { return this._tTask3; } set { this._tTask3 = value; } }
        public BoxTaskInfo tTask4 { get { return this._tTask4; } set { this._tTask4 = value; } }
        public BoxTaskInfo tTask5 { get { return this._tTask5; } set { this._tTask5 = value; } }
        public BoxTaskInfo tTask6 { get { return this._tTask6; } set { this._tTask6 = value; } }

        /// <summary>
        /// lUid takes tag 0 and the slots take tags 1 to 6 in order. Writing a slot encodes the
        /// whole BoxTaskInfo through its own WriteTo as a nested struct.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(tTask1, 1);
            _os.Write(tTask2, 2);
            _os.Write(tTask3, 3);
            _os.Write(tTask4, 4);
            _os.Write(tTask5, 5);
            _os.Write(tTask6, 6);
        }

        /// <summary>
        /// Each slot read passes the existing BoxTaskInfo as the type template. A slot tag absent
        /// from the reply leaves that slot's current record in place.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
            tTask1 = (BoxTaskInfo)_is.Read(tTask1, 1, false);
            tTask2 = (BoxTaskInfo)_is.Read(tTask2, 2, false);
            tTask3 = (BoxTaskInfo)_is.Read(tTask3, 3, false);
            tTask4 = (BoxTaskInfo)_is.Read(tTask4, 4, false);
            tTask5 = (BoxTaskInfo)_is.Read(tTask5, 5, false);
            tTask6 = (BoxTaskInfo)_is.Read(tTask6, 6, false);
        }

        /// <summary>
        /// Each slot prints its label, then its three fields one level deeper. A slot set to null
        /// shows only its label.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.lUid, "lUid");
            _ds.Display("", "tTask1");
            this.tTask1?.Display(_os, _level + 1);
            _ds.Display("", "tTask2");
            this.tTask2?.Display(_os, _level + 1);
            _ds.Display("", "tTask3");
            this.tTask3?.Display(_os, _level + 1);
            _ds.Display("", "tTask4");
            this.tTask4?.Display(_os, _level + 1);
            _ds.Display("", "tTask5");
            this.tTask5?.Display(_os, _level + 1);
            _ds.Display("", "tTask6");
            this.tTask6?.Display(_os, _level + 1);
        }
    }
}
