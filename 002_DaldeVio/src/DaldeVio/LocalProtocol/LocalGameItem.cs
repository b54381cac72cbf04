/*
 * Describes games for local storage as Jce structs, with LocalGameItemList wrapping a list of
 * LocalGameItem under tag 0.
 */
using System.Collections.Generic;
using Wup.Jce;
using DaldeVio.LocalProtocol;

namespace DaldeVio.LocalProtocol
{
    public class LocalGameItem : JceStruct
    {
        public int iGameId { get; set; }
        public string sGameName { get; set; }
        public string sTypeFrame { get; set; }
        public LocalGameItem()
        {

        }
        /// <summary>
        /// Builds sTypeFrame by appending the ID, a '#' and the name to the given prefix: prefix
        /// "frame", id 12, name "chess" gives "frame12#chess".
        /// </summary>
        public LocalGameItem(int id,string name,string typeFrame)
        {
            this.iGameId = id;
            this.sGameName = name;
            this.sTypeFrame = typeFrame + id.ToString() + "#" + name;
        }
        /// <summary>
        /// Tags 0 to 2 must match those in WriteTo; optional tags that are missing keep the values
        /// already on the object.
        /// </summary>
        public override void ReadFrom(Wup.Jce.JceInputStream _is)
        {
            iGameId = _is.Read(iGameId, 0, false);
            sGameName = _is.Read(sGameName, 1, false);
            sTypeFrame = _is.Read(sTypeFrame, 2, false);
        }

        public override void WriteTo(Wup.Jce.JceOutputStream _os)
        {
            _os.Write(iGameId, 0);
            _os.Write(sGameName, 1, false);
            _os.Write(sTypeFrame, 2, false);
        }
    }
    class LocalGameItemList : JceStruct
    {
        public List<LocalGameItem> vGameItems { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            vGameItems = (List<LocalGameItem>)_is.Read<List<LocalGameItem>>(vGameItems, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vGameItems, 0);
        }
    }
}
