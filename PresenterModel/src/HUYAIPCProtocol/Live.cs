/*
 * Jce structs carried in IPCCommand.vData between this process and the engine. Each WriteTo writes
 * its properties under tags counted up from 0, and the matching ReadFrom reads the same tags as
 * optional. Nested structs such as the three parts of CmdBeginlive are written as whole structs
 * under their own tag. The tag numbers, not the property order, are what both sides must agree on.
 */
using System.Collections.Generic;
using Wup.Jce;

namespace HUYAIPCProtocol
{
    /// <summary>
    /// Capture source: iType 1 screen (iMonitor), 2 window (hWnd), 3 phone projection (iMobileVice).
    /// </summary>
    public class LiveMode : JceStruct
    {
        public int iType { get; set; }
        public int iMonitor { get; set; }
        /// <summary>
        /// A long (Jce int64) holds a window handle of a 64-bit process without truncation.
        /// </summary>
        public long hWnd { get; set; }
        public int iMobileVice { get; set; }

        /// <summary>
        /// Renumbering a tag changes which engine field gets the value, so the tags here and in
        /// ReadFrom must stay in step with the engine.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iType, 0);
            _os.Write(iMonitor, 1);
            _os.Write(hWnd, 2);
            _os.Write(iMobileVice, 3);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iType = _is.Read(iType, 0, false);
            iMonitor = _is.Read(iMonitor, 1, false);
            hWnd = _is.Read(hWnd, 2, false);
            iMobileVice = _is.Read(iMobileVice, 3, false);
        }
    }

    /// <summary>
    /// Encoder parameters; the code sets none, so the engine keeps its own.
    /// </summary>
    public class LiveParam : JceStruct
    {
        /// <summary>
        /// Even with no fields, the struct is still written as an empty struct at tag 1 of
        /// CmdBeginlive, so that tag stays present.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
        }

        public override void ReadFrom(JceInputStream _is)
        {
        }
    }

    /// <summary>
    /// Where and under which code the engine pushes the stream.
    /// </summary>
    public class LivePushStream : JceStruct
    {
        /// <summary>
        /// The strings start empty rather than null, so a read that finds no tag leaves "" instead
        /// of null.
        /// </summary>
        public string sStreamCode { get; set; } = "";
        public string sStreamUrl { get; set; } = "";
        public long lMultiStreamFlag { get; set; }
        public long lPresenterUid { get; set; }
        public long lPresenterYYid { get; set; }
        public string sPresenterNick { get; set; } = "";

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sStreamCode, 0);
            _os.Write(sStreamUrl, 1);
            _os.Write(lMultiStreamFlag, 2);
            _os.Write(lPresenterUid, 3);
            _os.Write(lPresenterYYid, 4);
            _os.Write(sPresenterNick, 5);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Each Read gets the current value as its fallback, so a field the engine leaves out
            // keeps its initial value: "" for strings, 0 for numbers.
            sStreamCode = _is.Read(sStreamCode, 0, false);
            sStreamUrl = _is.Read(sStreamUrl, 1, false);
            lMultiStreamFlag = _is.Read(lMultiStreamFlag, 2, false);
            lPresenterUid = _is.Read(lPresenterUid, 3, false);
            lPresenterYYid = _is.Read(lPresenterYYid, 4, false);
            sPresenterNick = _is.Read(sPresenterNick, 5, false);
        }
    }

    /// <summary>
    /// kSecPackTypeBeginLive: start capturing and pushing.
    /// </summary>
    public class CmdBeginlive : JceStruct
    {
        /// <summary>
        /// The parts start as new instances, so WriteTo has a struct to write for each tag even
        /// when the caller fills only StreamInfo. ReadFrom also passes each part as the fallback
        /// for its tag.
        /// </summary>
        public LiveMode liveMode { get; set; } = new LiveMode();
        public LiveParam liveParam { get; set; } = new LiveParam();
        public LivePushStream StreamInfo { get; set; } = new LivePushStream();

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(liveMode, 0);
            _os.Write(liveParam, 1);
            _os.Write(StreamInfo, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            liveMode = _is.Read(liveMode, 0, false);
            liveParam = _is.Read(liveParam, 1, false);
            StreamInfo = _is.Read(StreamInfo, 2, false);
        }
    }

    /// <summary>
    /// kSecPackTypeLaunchResult: iCode 0 means the engine is live.
    /// </summary>
    public class PresenterLaunch : JceStruct
    {
        public int iCode { get; set; }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iCode, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iCode = _is.Read(iCode, 0, false);
        }
    }

    /// <summary>
    /// kSecPackTypeGetGameNameInfo from the engine: the md5 of the game list it holds.
    /// </summary>
    public class CmdGetGameNameInfo : JceStruct
    {
        public string sMd5 { get; set; } = "";

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sMd5, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sMd5 = _is.Read(sMd5, 0, false);
        }
    }

    /// <summary>
    /// kSecPackTypeChangeLiveInfo from the engine: new game and description.
    /// </summary>
    public class CmdChangeLiveInfo : JceStruct
    {
        /// <summary>
        /// iGameID is the first field at tag 0 and iNewGameID the second at tag 1, so a swap here
        /// would swap them on the wire.
        /// </summary>
        public int iGameID { get; set; }
        public int iNewGameID { get; set; }
        public string sLiveDesc { get; set; } = "";

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iGameID, 0);
            _os.Write(iNewGameID, 1);
            _os.Write(sLiveDesc, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iGameID = _is.Read(iGameID, 0, false);
            iNewGameID = _is.Read(iNewGameID, 1, false);
            sLiveDesc = _is.Read(sLiveDesc, 2, false);
        }
    }

    /// <summary>
    /// One key and value of SettingInfo.vItems, both strings, under tags 0 and 1.
    /// </summary>
    public class SettingItem : JceStruct
    {
        public string sKey { get; set; } = "";
        public string sValue { get; set; } = "";

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sKey, 0);
            _os.Write(sValue, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            sKey = _is.Read(sKey, 0, false);
            sValue = _is.Read(sValue, 1, false);
        }
    }

    /// <summary>
    /// kSecPackTypeSettingInfo_v5 from the engine: user settings to store on the server.
    /// </summary>
    public class SettingInfo : JceStruct
    {
        /// <summary>
        /// The list goes out as one Jce list at tag 0, with each SettingItem written as a struct
        /// inside it.
        /// </summary>
        public List<SettingItem> vItems { get; set; } = new List<SettingItem>();

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vItems, 0);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // When the message has no tag 0, vItems keeps the list it already held: for a new
            // SettingInfo, an empty one.
            vItems = _is.Read(vItems, 0, false);
        }
    }
}
