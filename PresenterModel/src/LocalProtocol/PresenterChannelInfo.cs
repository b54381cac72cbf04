/*
 * Jce-serializable record of iAuth, lTid and lSid, written and read under tags 0, 1 and 2.
 */
using Wup.Jce;

namespace PresenterModel.LocalProtocol
{
    public class PresenterChannelInfo : JceStruct
    {
        public int iAuth
        {
            get;
            set;
        }

        public long lTid
        {
            get;
            set;
        }

        public long lSid
        {
            get;
            set;
        }

        /// <summary>
        /// Tags here must match WriteTo tag for tag, or values written by one side are not found by
        /// the other.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            this.iAuth = (int) _is.Read(iAuth, 0, false);
            this.lTid = (long) _is.Read(lTid, 1, false);
            this.lSid = (long) _is.Read(lSid, 2, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.iAuth, 0);
            _os.Write(this.lTid, 1);
            _os.Write(this.lSid, 2);
        }
    }
}
