/*
 * Holds a settings reply with an int level and a string message as a sealed Jce struct. WriteTo
 * and ReadFrom use tag 0 for iLevel and tag 1 for sMessage, and Display prints both fields with
 * their names.
 */
using Wup.Jce;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace ZENTERIX
{
    /**
     * 设置应答包
     */
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public sealed class SettingSetupRsp : JceStruct
    {
        private int _iLevel;
        private string _sMessage = "";

        public int iLevel
        {
            get
            {
                return this._iLevel;
            }
            set
            {
                this._iLevel = value;
            }
        }

        public string sMessage
        {
            get
            {
                return this._sMessage;
            }
            set
            {
                this._sMessage = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // Tag order must match ReadFrom; iLevel is an int, not a long like the other numeric
            // fields here.
            _os.Write(iLevel, 0);
            _os.Write(sMessage, 1, false);
        }

        /// <summary>
        /// 设置应答包数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            iLevel = _is.Read(iLevel, 0, false);
            sMessage = _is.Read(sMessage, 1, false);
        }

        /// <summary>
        /// Writes iLevel and then sMessage, each with its name, through a JceDisplayer at the given
        /// level.
        /// </summary>
        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(this.iLevel, "iLevel");
            _ds.Display(this.sMessage, "sMessage");
        }
    }
}
