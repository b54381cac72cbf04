/*
 * Holds the identity block that the requests in this program embed, usually at tag 0: a token
 * type, a user id, a guid, a token and a user-agent string. WriteTo and ReadFrom walk tags 0 to 4
 * in the same order, and Display lists all five fields.
 */
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of NoblePrivServer.getNobleInfo; the user of most requests (tId / tUserId); nested in AlterAuditorReq.tId, AwardBoxPrizeReq.tId, BeginLiveReq.tId, ....
    /// </summary>
    public sealed class UserId : JceStruct
    {
        /// <summary>
        /// A fresh UserId holds 0 for iTokenType and lUid and empty strings for the other three
        /// fields. Each request that embeds one starts with such a value until the caller sets it.
        /// </summary>
        private int _iTokenType;
        private long _lUid;
        private string _sGuid = "";
        private string _sToken = "";
        private string _sZenteRixUA = "";

        public int iTokenType { get { return this._iTokenType; } set { this._iTokenType = value; } }
        public long lUid { get { return this._lUid; } set { this._lUid = value; } }
        public string sGuid { get { return this._sGuid; } set { this._sGuid = value; } }
        public string sToken { get { return this._sToken; } set { this._sToken = value; } }
        public string sZenteRixUA { get { return this._sZenteRixUA; } set { this._sZenteRixUA = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iTokenType, 0);
            _os.Write(lUid, 1);
            _os.Write(sGuid, 2, false);
            _os.Write(sToken, 3, false);
            _os.Write(sZenteRixUA, 4, false);
        }

        /// <summary>
        /// Every field falls back to its current value when its tag is missing. A partial input
        /// therefore keeps the earlier values for the missing tags; it does not reset them.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iTokenType = _is.Read(iTokenType, 0, false);
            lUid = _is.Read(lUid, 1, false);
            sGuid = _is.Read(sGuid, 2, false);
            sToken = _is.Read(sToken, 3, false);
            sZenteRixUA = _is.Read(sZenteRixUA, 4, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iTokenType, "iTokenType");
            _ds.Display(this.lUid, "lUid");
            _ds.Display(this.sGuid, "sGuid");
            _ds.Display(this.sToken, "sToken");
            _ds.Display(this.sZenteRixUA, "sZenteRixUA");
        }
    }
}
