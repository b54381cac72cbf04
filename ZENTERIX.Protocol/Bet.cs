/*
 * Defines the request and response bodies for three game calls, buying a bet, reading the
 * remaining bean count and querying the card package, as JCE structs. Each class keeps its values
 * in private fields behind plain properties, and three overrides move them. WriteTo serializes
 * each field under a fixed numeric tag, ReadFrom fills the fields back from the same tags, and
 * Display renders them as indented text. Tags are numbered per class from 0, so one property name
 * can sit under different tags in a request and its response. Every request here carries a UserId
 * as its tag 0 field.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of gameui.buyBet.
    /// </summary>
    public sealed class BuyBetReq : JceStruct
    {
        /// <summary>
        /// Starts as an empty UserId rather than null, so WriteTo and Display have a struct to work
        /// on even if the caller never sets one. The setter does not check its value and will
        /// accept null.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iBetOdds;
        private int _iExchangeAmount;
        private int _iUnitId;
        private long _lPid;
        private long _lSubSid;
        private long _lTopSid;
        /// <summary>
        /// Defaults to the empty string, so this field is null only if the setter is given null.
        /// </summary>
        private string _sUserName = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iBetOdds { get { return this._iBetOdds; } set { this._iBetOdds = value; } }
        public int iExchangeAmount { get { return this._iExchangeAmount; } set { this._iExchangeAmount = value; } }
        public int iUnitId { get { return this._iUnitId; } set { this._iUnitId = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public long lTopSid { get { return this._lTopSid; } set { this._lTopSid = value; } }
        public string sUserName { get { return this._sUserName; } set { this._sUserName = value; } }

        /// <summary>
        /// Writes the eight fields in ascending tag order, 0 to 7. The receiver matches values by
        /// tag, not by name, so renumbering or swapping a tag here breaks decoding on the other
        /// side even though the C# property names still match.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iBetOdds, 1);
            _os.Write(iExchangeAmount, 2);
            _os.Write(iUnitId, 3);
            _os.Write(lPid, 4);
            _os.Write(lSubSid, 5);
            _os.Write(lTopSid, 6);
            _os.Write(sUserName, 7, false);
        }

        /// <summary>
        /// Each read passes the property's current value as the default with the required flag
        /// false, so a message that lacks a tag leaves that property unchanged. For example,
        /// sUserName stays "" on a fresh instance if tag 7 is absent. The reads follow the same
        /// ascending tag order as WriteTo, and the struct result is cast back to UserId.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iBetOdds = _is.Read(iBetOdds, 1, false);
            iExchangeAmount = _is.Read(iExchangeAmount, 2, false);
            iUnitId = _is.Read(iUnitId, 3, false);
            lPid = _is.Read(lPid, 4, false);
            lSubSid = _is.Read(lSubSid, 5, false);
            lTopSid = _is.Read(lTopSid, 6, false);
            sUserName = _is.Read(sUserName, 7, false);
        }

        /// <summary>
        /// Prints a blank label line for tId, then lets the UserId print its own fields one indent
        /// level deeper. The null-conditional call skips that nested output when tId is null,
        /// leaving only the label. The scalar fields follow in tag order.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iBetOdds, "iBetOdds");
            _ds.Display(this.iExchangeAmount, "iExchangeAmount");
            _ds.Display(this.iUnitId, "iUnitId");
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.lTopSid, "lTopSid");
            _ds.Display(this.sUserName, "sUserName");
        }
    }

    /// <summary>
    /// Response of gameui.buyBet.
    /// </summary>
    public sealed class BuyBetRsp : JceStruct
    {
        private int _iBetOdds;
        private int _iCode;
        private int _iFailedExchangeAmount;
        private int _iNestBestOdds;
        private int _iSuccessExchangeAmount;

        public int iBetOdds { get { return this._iBetOdds; } set { this._iBetOdds = value; } }
        public int iCode { get { return this._iCode; } set { this._iCode = value; } }
        public int iFailedExchangeAmount { get { return this._iFailedExchangeAmount; } set { this._iFailedExchangeAmount = value; } }
        public int iNestBestOdds { get { return this._iNestBestOdds; } set { this._iNestBestOdds = value; } }
        public int iSuccessExchangeAmount { get { return this._iSuccessExchangeAmount; } set { this._iSuccessExchangeAmount = value; } }

        /// <summary>
        /// Tags restart at 0 in the response, so iBetOdds is tag 0 here but tag 1 in BuyBetReq. The
        /// two classes therefore cannot share one tag table.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iBetOdds, 0);
            _os.Write(iCode, 1);
            _os.Write(iFailedExchangeAmount, 2);
            _os.Write(iNestBestOdds, 3);
            _os.Write(iSuccessExchangeAmount, 4);
        }

        /// <summary>
        /// Absent tags keep the current values, and on a new instance those are all 0. A response
        /// without tag 1 thus reads as iCode 0 and cannot be told apart from one that sent 0.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iBetOdds = _is.Read(iBetOdds, 0, false);
            iCode = _is.Read(iCode, 1, false);
            iFailedExchangeAmount = _is.Read(iFailedExchangeAmount, 2, false);
            iNestBestOdds = _is.Read(iNestBestOdds, 3, false);
            iSuccessExchangeAmount = _is.Read(iSuccessExchangeAmount, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iBetOdds, "iBetOdds");
            _ds.Display(this.iCode, "iCode");
            _ds.Display(this.iFailedExchangeAmount, "iFailedExchangeAmount");
            _ds.Display(this.iNestBestOdds, "iNestBestOdds");
            _ds.Display(this.iSuccessExchangeAmount, "iSuccessExchangeAmount");
        }
    }

    /// <summary>
    /// Request of gameui.getRemainBeanNum.
    /// </summary>
    public sealed class GetRemainBeanNumReq : JceStruct
    {
        private UserId _tId = new UserId();
        private int _iBetOdds;
        private int _iUnitId;
        private long _lPid;
        private long _lSubSid;
        private long _lTopSid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iBetOdds { get { return this._iBetOdds; } set { this._iBetOdds = value; } }
        public int iUnitId { get { return this._iUnitId; } set { this._iUnitId = value; } }
        public long lPid { get { return this._lPid; } set { this._lPid = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public long lTopSid { get { return this._lTopSid; } set { this._lTopSid = value; } }

        /// <summary>
        /// Uses the same leading fields as BuyBetReq but without iExchangeAmount and sUserName, so
        /// the later tags shift down. iUnitId is tag 2 here against 3 there, and lTopSid is tag 5
        /// against 6.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iBetOdds, 1);
            _os.Write(iUnitId, 2);
            _os.Write(lPid, 3);
            _os.Write(lSubSid, 4);
            _os.Write(lTopSid, 5);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iBetOdds = _is.Read(iBetOdds, 1, false);
            iUnitId = _is.Read(iUnitId, 2, false);
            lPid = _is.Read(lPid, 3, false);
            lSubSid = _is.Read(lSubSid, 4, false);
            lTopSid = _is.Read(lTopSid, 5, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iBetOdds, "iBetOdds");
            _ds.Display(this.iUnitId, "iUnitId");
            _ds.Display(this.lPid, "lPid");
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.lTopSid, "lTopSid");
        }
    }

    /// <summary>
    /// Response of gameui.getRemainBeanNum.
    /// </summary>
    public sealed class GetRemainBeanNumRsp : JceStruct
    {
        /// <summary>
        /// Both values default to 0. iBuyAllNum is written under tag 0, ahead of iCode under tag 1.
        /// </summary>
        private int _iBuyAllNum;
        private int _iCode;

        public int iBuyAllNum { get { return this._iBuyAllNum; } set { this._iBuyAllNum = value; } }
        public int iCode { get { return this._iCode; } set { this._iCode = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iBuyAllNum, 0);
            _os.Write(iCode, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iBuyAllNum = _is.Read(iBuyAllNum, 0, false);
            iCode = _is.Read(iCode, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iBuyAllNum, "iBuyAllNum");
            _ds.Display(this.iCode, "iCode");
        }
    }

    /// <summary>
    /// Request of gameui.queryCardPackage.
    /// </summary>
    public sealed class QueryPackageReq : JceStruct
    {
        private UserId _tId = new UserId();
        private long _lSubSid;
        private long _lTopSid;

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public long lSubSid { get { return this._lSubSid; } set { this._lSubSid = value; } }
        public long lTopSid { get { return this._lTopSid; } set { this._lTopSid = value; } }

        /// <summary>
        /// Carries only the user and the two sid values: lSubSid under tag 1, then lTopSid under
        /// tag 2. This is the same relative order the other requests in this file use.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(lSubSid, 1);
            _os.Write(lTopSid, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            lSubSid = _is.Read(lSubSid, 1, false);
            lTopSid = _is.Read(lTopSid, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.lSubSid, "lSubSid");
            _ds.Display(this.lTopSid, "lTopSid");
        }
    }

    /// <summary>
    /// Response of gameui.queryCardPackage.
    /// </summary>
    public sealed class QueryPackageRsp : JceStruct
    {
        private int _iItemWhiteBeanCount;
        private int _iCode;

        public int iItemWhiteBeanCount { get { return this._iItemWhiteBeanCount; } set { this._iItemWhiteBeanCount = value; } }
        public int iCode { get { return this._iCode; } set { this._iCode = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iItemWhiteBeanCount, 0);
            _os.Write(iCode, 1);
        }

        /// <summary>
        /// If tag 0 is missing, iItemWhiteBeanCount keeps its previous value, which is 0 on a new
        /// instance.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iItemWhiteBeanCount = _is.Read(iItemWhiteBeanCount, 0, false);
            iCode = _is.Read(iCode, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iItemWhiteBeanCount, "iItemWhiteBeanCount");
            _ds.Display(this.iCode, "iCode");
        }
    }
}
