/*
 * Carries a list of WindowInfo entries as a Jce struct, with the whole list serialized and read
 * back under tag 0.
 */
using Wup.Jce;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelriTia.moduleCom
{
    /// <summary>
    /// 窗口列表.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class WindowInfoList : JceStruct
    {
        public List<WindowInfo> vWindowInfo
        {
            get;
            set;
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // The cast to object selects the general object overload; each element then uses
            // WindowInfo's own tags.
            _os.Write((object)vWindowInfo, 0);
        }

        /// <summary>
        /// 窗口列表数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            vWindowInfo = (List<WindowInfo>)_is.Read<List<WindowInfo>>(vWindowInfo, 0, false);
        }
    }
}
