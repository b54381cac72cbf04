using System.Collections.Generic;
using Wup.Jce;

namespace HUYAIPCProtocol
{
    /// <summary>
    /// Direction of an IPCCommand on the pipe to presenterModule.exe.
    /// </summary>
    public enum IPCCommandType
    {
        IPCCmd_ToLaunch,
        IPCCmd_ToPresenter,
    }

    /// <summary>
    /// What an IPCCommand carries in vData.
    /// </summary>
    public enum IPCSecPackType
    {
        kSecPackTypeConnectSuccess,
        kSecPackTypeBeginLive,
        kSecPackTypeLaunchResult,
        kSecPackTypeLaunchError,
        kSecPackTypeEndLive,
        kSecPackTypeReconnect,
        kSecPackTypeRefreshStreamCode,
        kSecPackTypeGetGameNameInfo,
        kSecPackTypeChangeLiveInfo,
        kSecPackTypeLiveAttendeeByChannel,
        kSecPackTypeGetPropsList,
        kSecPackTypeVipBarList,
        kSecPackTypeNobleNotice,
        kSecPackTypePropNotice,
        kSecPackTypeTalk,
        kSecPackTypeSettingInfo_v5,
    }

    /// <summary>
    /// One message on the pipe, sent after a 4-byte little-endian length that counts itself.
    /// </summary>
    public class IPCCommand : JceStruct
    {
        public int iCmdType { get; set; }
        public int iSecPackType { get; set; }
        public List<byte> vData { get; set; } = new List<byte>();

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(iCmdType, 0);
            _os.Write(iSecPackType, 1);
            _os.Write(vData, 2);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            iCmdType = _is.Read(iCmdType, 0, false);
            iSecPackType = _is.Read(iSecPackType, 1, false);
            vData = _is.Read(vData, 2, false);
        }
    }
}
