/*
 * Carries a list of monitor entries as a Jce struct: WriteTo puts the whole list under tag 0 and
 * ReadFrom fills it back from tag 0.
 */
using Wup.Jce;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelriTia.moduleCom
{
    /**
     * 获取显示器应答
     */
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    public class MoniterDevices : JceStruct
    {
        public List<MoniterInfo> vMoniter
        {
            get;
            set;
        }

        public override void WriteTo(JceOutputStream _os)
        {
            // The cast to object selects the stream's general object overload for the list.
            _os.Write((object)vMoniter, 0);
        }

        /// <summary>
        /// 显示器列表数据解析拷贝
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            vMoniter = (List<MoniterInfo>)_is.Read<List<MoniterInfo>>(vMoniter, 0, false);
        }
    }
}
