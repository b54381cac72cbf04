/*
 * Jce-serializable message holding a list of LaunchItem entries; ReadFrom and WriteTo both use tag
 * 0, and the two must stay matched for data to round-trip.
 */
using Wup.Jce;

namespace PresenterModel.LocalProtocol
{
    public class DoLaunch : JceStruct
    {
        public System.Collections.Generic.List<PresenterModel.LocalProtocol.LaunchItem> vLaunch
        {
            get;
            set;
        }

        public override void ReadFrom(JceInputStream _is)
        {
            this.vLaunch = (System.Collections.Generic.List<PresenterModel.LocalProtocol.LaunchItem>) _is.Read<System.Collections.Generic.List<PresenterModel.LocalProtocol.LaunchItem>>(vLaunch, 0, false);

        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.vLaunch, 0);
        }
    }
}
