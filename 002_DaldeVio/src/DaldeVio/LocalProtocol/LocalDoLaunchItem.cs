/*
 * Serializable records of process launches: LocalDolaunchRecord holds a list of LocalDoLaunchItem
 * entries, each a user ID and a string ID. Both types go through Jce streams by numeric tag, so
 * ReadFrom and WriteTo must use the same tag for each field.
 */
using System.Collections.Generic;
using Wup.Jce;

namespace DaldeVio.LocalProtocol
{
    /// <summary>
    /// 本地进程登录记录
    /// </summary>
    public class LocalDoLaunchItem : JceStruct
    {
        /// <summary>
        /// 进程登录用户ID
        /// </summary>
        public long lUid { get; set; }
        /// <summary>
        /// 进程ID
        /// </summary>
        public string sGuid { get; set; }

        /// <summary>
        /// Each read passes the current property value as the default and marks the field optional,
        /// so a missing tag leaves the property as it was.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
            sGuid = _is.Read(sGuid, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(sGuid, 1, false);
        }
    }

    /// <summary>
    /// 本地进程登录记录
    /// </summary>
    public class LocalDolaunchRecord : JceStruct
    {
        /// <summary>
        /// 进程登录用户记录列表
        /// </summary>
        public List<LocalDoLaunchItem> vDoLaunchList { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            vDoLaunchList = (List<LocalDoLaunchItem>)_is.Read<List<LocalDoLaunchItem>>(vDoLaunchList, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vDoLaunchList, 0);
        }
    }
}
