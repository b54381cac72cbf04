/*
 * Jce-serializable pair of lUid and sGuid under tags 0 and 1; these tag numbers are the wire
 * contract, so ReadFrom and WriteTo must keep them identical.
 */
using Wup.Jce;

namespace PresenterModel.LocalProtocol
{
    public class LaunchItem : JceStruct
    {
        public long lUid
        {
            get;
            set;
        }

        public string sGuid
        {
            get;
            set;
        }

        public override void ReadFrom(JceInputStream _is)
        {
            this.lUid = (long) _is.Read(lUid, 0, false);
            this.sGuid = _is.Read((string) sGuid, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.lUid, 0);
            _os.Write(this.sGuid, 1);
        }
    }
}
