/*
 * Stores a list of search strings as a Jce struct, reading and writing the list at the same tag 0.
 */
using Wup.Jce;
using System.Collections.Generic;
namespace ZentaRa.Local
{
    public class SearchHistory : JceStruct
    {
        public List<string> vHistory
         { get; set; }
        public override void ReadFrom(JceInputStream _is)
        {
            vHistory = (List<string>)_is.Read<List<string>>(vHistory, 0, false);
        }
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vHistory, 0);
        }
    }
}
