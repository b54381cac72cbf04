/*
 * Carries an authority value and two long identifiers through Jce serialization, reading and
 * writing each under the same fixed tag so both directions stay matched.
 */
using Wup.Jce;

namespace PresenterModel.Local
{
    class PresenterChannelInfo : JceStruct
    {
        public int iAuth { get; set; }
        public long lTid { get; set; }
        public long lSid { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            // Tags 0 to 2 must match WriteTo; false marks each field as not required.
            iAuth = _is.Read(iAuth, 0, false);
            lTid = _is.Read(lTid, 1, false);
            lSid = _is.Read(lSid, 2, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iAuth, 0);
            _os.Write(lTid, 1);
            _os.Write(lSid, 2);
        }
    }
}
