/*
 * Defines JCE-encoded messages for checking whether a mobile app update is offered, reporting an
 * update result, and fetching presenter configuration as string key-value maps. Each class follows
 * the same cycle: WriteTo encodes properties under fixed tags, ReadFrom decodes the same tags
 * optionally, and Display renders them as indented text. ReportMobileUpdateResultReq carries an
 * iRuleId field, as GetMobileUpdateInfoRsp does. The presenter-config messages carry a whole
 * dictionary under a single tag.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of mobileui.getMobileUpdateInfo.
    /// </summary>
    public sealed class GetMobileUpdateInfoReq : JceStruct
    {
        /// <summary>
        /// The UserId and both strings start non-null, so a request built without setting them
        /// still encodes every tag.
        /// </summary>
        private UserId _tId = new UserId();
        private string _sMd5 = "";
        private string _sSystemMobileInfo = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public string sMd5 { get { return this._sMd5; } set { this._sMd5 = value; } }
        public string sSystemMobileInfo { get { return this._sSystemMobileInfo; } set { this._sSystemMobileInfo = value; } }

        /// <summary>
        /// tId is written as a nested struct at tag 0, followed by the two strings at tags 1 and 2.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(sMd5, 1, false);
            _os.Write(sSystemMobileInfo, 2, false);
        }

        /// <summary>
        /// Fields whose tags are missing from the input keep their current values, because every
        /// read is optional.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            sMd5 = _is.Read(sMd5, 1, false);
            sSystemMobileInfo = _is.Read(sSystemMobileInfo, 2, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.sMd5, "sMd5");
            _ds.Display(this.sSystemMobileInfo, "sSystemMobileInfo");
        }
    }

    /// <summary>
    /// Response of mobileui.getMobileUpdateInfo.
    /// </summary>
    public sealed class GetMobileUpdateInfoRsp : JceStruct
    {
        /// <summary>
        /// The four integer fields default to 0 and the two strings to empty. These are also the
        /// values left when a reply omits their tags.
        /// </summary>
        private int _iIsUpdate;
        private int _iIsUpdateType;
        private int _iRuleId;
        private int _iTipType;
        private string _sAppUrl = "";
        private string _sNewVersion = "";

        public int iIsUpdate { get { return this._iIsUpdate; } set { this._iIsUpdate = value; } }
        public int iIsUpdateType { get { return this._iIsUpdateType; } set { this._iIsUpdateType = value; } }
        public int iRuleId { get { return this._iRuleId; } set { this._iRuleId = value; } }
        public int iTipType { get { return this._iTipType; } set { this._iTipType = value; } }
        public string sAppUrl { get { return this._sAppUrl; } set { this._sAppUrl = value; } }
        public string sNewVersion { get { return this._sNewVersion; } set { this._sNewVersion = value; } }

        /// <summary>
        /// Integers occupy tags 0 to 3 and strings tags 4 and 5. Changing these numbers changes
        /// what a reader finds at each tag.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iIsUpdate, 0);
            _os.Write(iIsUpdateType, 1);
            _os.Write(iRuleId, 2);
            _os.Write(iTipType, 3);
            _os.Write(sAppUrl, 4, false);
            _os.Write(sNewVersion, 5, false);
        }

        /// <summary>
        /// Reads use the same tag numbers as WriteTo, with the current values passed as fallbacks.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iIsUpdate = _is.Read(iIsUpdate, 0, false);
            iIsUpdateType = _is.Read(iIsUpdateType, 1, false);
            iRuleId = _is.Read(iRuleId, 2, false);
            iTipType = _is.Read(iTipType, 3, false);
            sAppUrl = _is.Read(sAppUrl, 4, false);
            sNewVersion = _is.Read(sNewVersion, 5, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iIsUpdate, "iIsUpdate");
            _ds.Display(this.iIsUpdateType, "iIsUpdateType");
            _ds.Display(this.iRuleId, "iRuleId");
            _ds.Display(this.iTipType, "iTipType");
            _ds.Display(this.sAppUrl, "sAppUrl");
            _ds.Display(this.sNewVersion, "sNewVersion");
        }
    }

    /// <summary>
    /// Request of mobileui.reportMobileUpdateResult.
    /// </summary>
    public sealed class ReportMobileUpdateResultReq : JceStruct
    {
        /// <summary>
        /// The fields are encoded in this order, at tags 0 to 3.
        /// </summary>
        private UserId _tId = new UserId();
        private int _iRuleId;
        private int _iType;
        private string _sSystemMobileInfo = "";

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public int iRuleId { get { return this._iRuleId; } set { this._iRuleId = value; } }
        public int iType { get { return this._iType; } set { this._iType = value; } }
        public string sSystemMobileInfo { get { return this._sSystemMobileInfo; } set { this._sSystemMobileInfo = value; } }

        /// <summary>
        /// The nested UserId goes first at tag 0, then the two integers, then the string at tag 3.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(iRuleId, 1);
            _os.Write(iType, 2);
            _os.Write(sSystemMobileInfo, 3, false);
        }

        /// <summary>
        /// The UserId result is cast back from the general struct read. The other fields fall back
        /// to their current values when absent.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            iRuleId = _is.Read(iRuleId, 1, false);
            iType = _is.Read(iType, 2, false);
            sSystemMobileInfo = _is.Read(sSystemMobileInfo, 3, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.iRuleId, "iRuleId");
            _ds.Display(this.iType, "iType");
            _ds.Display(this.sSystemMobileInfo, "sSystemMobileInfo");
        }
    }

    /// <summary>
    /// Request of liveui.getPresenterConfig.
    /// </summary>
    public sealed class GetPresenterConfigReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// The map starts empty rather than null, so an unset parameter map is written as an empty
        /// map.
        /// </summary>
        private Dictionary<string, string> _mpParams = new Dictionary<string, string>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public Dictionary<string, string> mpParams { get { return this._mpParams; } set { this._mpParams = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            // The whole dictionary is encoded under the single tag 1 as a map of string keys to
            // string values.
            _os.Write(mpParams, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            // The map read returns a general type, so the result is cast back to
            // Dictionary<string, string>. The current dictionary serves as the type template and
            // as the value kept if tag 1 is absent.
            mpParams = (Dictionary<string, string>)_is.Read(mpParams, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            // string.Join formats each KeyValuePair with its own ToString. For example, a map
            // holding a=1 and b=2 displays as "[a, 1],[b, 2]", and an empty map displays as empty
            // text.
            _ds.Display(string.Join(",", this.mpParams), "mpParams");
        }
    }

    /// <summary>
    /// Response of liveui.getPresenterConfig.
    /// </summary>
    public sealed class GetPresenterConfigRsp : JceStruct
    {
        /// <summary>
        /// The map starts empty, so a reply missing tag 0 still leaves a usable, empty
        /// configuration.
        /// </summary>
        private Dictionary<string, string> _mpConfig = new Dictionary<string, string>();

        public Dictionary<string, string> mpConfig { get { return this._mpConfig; } set { this._mpConfig = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            // The configuration map is this message's only content, at tag 0.
            _os.Write(mpConfig, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Decoding returns a general type that is cast back to the dictionary. The current map
            // is kept when the tag is absent.
            mpConfig = (Dictionary<string, string>)_is.Read(mpConfig, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            // Entries render as "[key, value]" pairs joined by commas, in the dictionary's
            // enumeration order.
            _ds.Display(string.Join(",", this.mpConfig), "mpConfig");
        }
    }
}
