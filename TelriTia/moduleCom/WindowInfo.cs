/*
 * Holds a long hWnd and a string wndName as a Jce struct. WriteTo and ReadFrom use tag 0 for hWnd
 * and tag 1 for wndName. Instances appear as list elements in WindowInfoList.
 */
using Wup.Jce;
using System.Diagnostics.CodeAnalysis;

namespace TelriTia.moduleCom
{
    /**
     * 窗口信息
     */
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class WindowInfo : JceStruct
    {
        private long _hWnd;
        private string _wndName = "";

        public long hWnd
        {
            get
            {
                return this._hWnd;
            }
            set
            {
                this._hWnd = value;
            }
        }

        public string wndName
        {
            get
            {
                return this._wndName;
            }
            set
            {
                this._wndName = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // The string goes under tag 1 with a false flag, the same pattern the other structs
            // use for strings.
            _os.Write(hWnd, 0);
            _os.Write(wndName, 1, false);
        }

        /// <summary>
        /// 窗口信息数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            // Both fields are read as not required, and each read passes the field's current value
            // with its tag.
            hWnd = _is.Read(hWnd, 0, false);
            wndName = _is.Read(wndName, 1, false);
        }
    }
}
