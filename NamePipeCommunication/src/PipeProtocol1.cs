/*
 * Defines the message envelope sent over the pipes as a JCE structure: tag 0 holds the protocol id
 * and tag 1 a byte list, written and read in that tag order and printable through Display.
 * moduleCommunicate fills vData with the ASCII bytes of a Base64 string.
 */
using Wup.Jce;
using System.Collections.Generic;
using System.Text;


namespace NamePipeCommunication
{
    public sealed class PipeProtocol1 : JceStruct
    {
        private int _iProtocolId;
        public int iProtocolId
        {
            get{
                return _iProtocolId;
            }
            set
            {
                _iProtocolId = value;
            }
        }
        public List<byte> vData { get; set;}

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iProtocolId, 0);
            _os.Write(vData, 1);
            
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iProtocolId = _is.Read(iProtocolId, 0, false);
            
            vData = (List<byte>)_is.Read(vData, 1, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _disp = new JceDisplayer(_os, _level);
            _disp.Display(iProtocolId, "iProtocolId");
            _disp.Display<byte>(vData, "vData");
        }
    }
}
