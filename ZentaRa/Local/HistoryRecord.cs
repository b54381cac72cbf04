/*
 * Wraps a list of DayRecord entries at tag 0, giving one serializable history made of per-date
 * groups of RecordItem.
 */
using Wup.Jce;
using System.Collections.Generic;
namespace ZentaRa.Local
{
    public class HistoryRecord : JceStruct
    {
        public List<DayRecord> vRecords { get; set; }
        public override void ReadFrom(JceInputStream _is)
        {
            vRecords = (List<DayRecord>)_is.Read<List<DayRecord>>(vRecords, 0, false);
        }
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vRecords, 0);
        }
    }
}
