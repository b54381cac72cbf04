/*
 * Carries user settings as string key/value pairs. SettingFetchReq sends a UserId and the keys
 * wanted, SettingFetchRsp returns UserSettingItem entries, and SettingSetupReq sends a UserId with
 * entries to store. UserSettingItem is the element type of both the fetch response and the setup
 * request, so any change to its tags affects both calls. Each type writes its fields under
 * ascending tags and reads them back under the same tags.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace ZENTERIX
{
    /// <summary>
    /// Request of liveui.getUserSetting.
    /// </summary>
    public sealed class SettingFetchReq : JceStruct
    {
        private UserId _tId = new UserId();
        /// <summary>
        /// Starts empty, so a request built without keys writes an empty vector at tag 1 rather
        /// than null.
        /// </summary>
        private List<string> _vKeys = new List<string>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public List<string> vKeys { get { return this._vKeys; } set { this._vKeys = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(vKeys, 1);
        }

        /// <summary>
        /// Read is not typed to the struct or list it returns, so each result is cast back; each
        /// call uses the same tag as WriteTo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            vKeys = (List<string>)_is.Read(vKeys, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.vKeys, "vKeys");
        }
    }

    /// <summary>
    /// Response of liveui.getUserSetting.
    /// </summary>
    public sealed class SettingFetchRsp : JceStruct
    {
        private List<UserSettingItem> _vItems = new List<UserSettingItem>();

        public List<UserSettingItem> vItems { get { return this._vItems; } set { this._vItems = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vItems, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            vItems = (List<UserSettingItem>)_is.Read(vItems, 0, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.vItems, "vItems");
        }
    }

    /// <summary>
    /// Request of liveui.setUserSetting.
    /// </summary>
    public sealed class SettingSetupReq : JceStruct
    {
        /// <summary>
        /// Same UserId at tag 0 as SettingFetchReq, but tag 1 carries whole UserSettingItem entries
        /// instead of bare key strings.
        /// </summary>
        private UserId _tId = new UserId();
        private List<UserSettingItem> _vItems = new List<UserSettingItem>();

        public UserId tId { get { return this._tId; } set { this._tId = value; } }
        public List<UserSettingItem> vItems { get { return this._vItems; } set { this._vItems = value; } }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(tId, 0);
            _os.Write(vItems, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            tId = (UserId)_is.Read(tId, 0, false);
            vItems = (List<UserSettingItem>)_is.Read(vItems, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display("", "tId");
            this.tId?.Display(_os, _level + 1);
            _ds.Display(this.vItems, "vItems");
        }
    }

    /// <summary>
    /// Nested in SettingFetchRsp.vItems, SettingSetupReq.vItems.
    /// </summary>
    public sealed class UserSettingItem : JceStruct
    {
        /// <summary>
        /// Key and value are both strings and start empty, so any non-text setting is exchanged
        /// here in text form.
        /// </summary>
        private string _sKey = "";
        private string _sValue = "";

        public string sKey { get { return this._sKey; } set { this._sKey = value; } }
        public string sValue { get { return this._sValue; } set { this._sValue = value; } }

        /// <summary>
        /// sKey at tag 0 and sValue at tag 1, matching ReadFrom.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sKey, 0, false);
            _os.Write(sValue, 1, false);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sKey = _is.Read(sKey, 0, false);
            sValue = _is.Read(sValue, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.sKey, "sKey");
            _ds.Display(this.sValue, "sValue");
        }
    }
}
