/*
 * Reads and writes gray-release version data on a tagged stream, with each property bound to a
 * fixed tag from 0 to 3. ReadFrom and WriteTo must keep the same tag for each property, or values
 * written by one side are read into the wrong property by the other.
 */
using System.Collections.Generic;
using Wup.Jce;

namespace ElvoNia.LocalProtocol
{
    // PresenterVersionInfo
    public class LocalPresenterVersionInfo : JceStruct
    {
        public string GrayVersion
        {
            get;
            set;
        }

        public string GrayVersionUrl
        {
            get;
            set;
        }

        public List<long> vGrayUidList
        {
            get;
            set;
        }

        public Dictionary<string, string> vVersionList
        {
            get;
            set;
        }
        public override void ReadFrom(JceInputStream _is)
        {
            this.GrayVersion = _is.Read(this.GrayVersion, 0, false);
            this.GrayVersionUrl = _is.Read(this.GrayVersionUrl, 1, false);
            // The list and dictionary reads are cast back to their concrete types, and the current
            // property value is passed in with each read.
            this.vGrayUidList = (List<long>)_is.Read(this.vGrayUidList, 2, false);
            this.vVersionList = (Dictionary<string, string>)_is.Read(this.vVersionList, 3, false);
        }
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.GrayVersion, 0);
            _os.Write(this.GrayVersionUrl, 1);
            _os.Write(this.vGrayUidList, 2);
            _os.Write(this.vVersionList, 3);
        }
    };
};
