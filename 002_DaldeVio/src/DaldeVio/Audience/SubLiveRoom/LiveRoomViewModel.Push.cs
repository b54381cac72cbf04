/*
 * Handles live-room notices pushed by the client network. A begin-live notice refreshes the room
 * fields and stream lines and starts playback. An end notice stops the player, and an attendee
 * notice updates popularity. Room fields are set on the push thread, while stream building,
 * playback and event messages are moved to the UI thread. Other iUri values are ignored.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using ZenterixModuleBase;
using System.Linq;
using Wup.Jce;

namespace DaldeVio.Audience.SubLiveRoom
{
    public partial class LiveRoomViewModel
    {
        /// <summary>
        /// Together with sLastStreamName, this remembers the last begin-live notice. A repeated
        /// notice with the same live id and first stream name rebuilds the lines without restarting
        /// playback.
        /// </summary>
        private long lLastLiveId;
        private string sLastStreamName = "";

        /// <summary>
        /// 开播推送 , 推流地址
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, ZENTERIX.WSPushMessage e)
        {
            try {
                if (null == e) return;
                if (e.iUri == 8000)
                {
                    JceInputStream st = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.BeginLiveNotice pack = new ZENTERIX.BeginLiveNotice();
                    pack.ReadFrom(st);

                    bool bPlaying = true;
                    // bPlaying stays true when the notice carries no streams, even if the live id
                    // repeats.
                    if (lLastLiveId == pack.lLiveId && null != pack.vStreamInfo && pack.vStreamInfo.Count > 0 && sLastStreamName == pack.vStreamInfo[0].sStreamName)
                        bPlaying = false;
                    lLastLiveId = pack.lLiveId;
                    if (null != pack.vStreamInfo && pack.vStreamInfo.Count > 0)
                        sLastStreamName = pack.vStreamInfo[0].sStreamName;

                    lPresenterUid = pack.lPresenterUid;
                    sAvatarUrl = pack.sAvatarUrl;
                    sLiveDesc = pack.sLiveDesc;
                    sLiveNick = pack.sNick;
                    sGameName = pack.sGameName;
                    iGameId = pack.iGameId;
                    lPopularity = pack.lAttendeeCount;

                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Runs on the UI thread because GetCdnStream rebuilds the bound
                        // vLineStreamInfo collection and PlayStream drives the player.
                        GetCdnStream(pack.iPCDefaultBitRate, pack.vMultiStreamInfo, pack.vStreamInfo, pack.vCdnList);
                        if (bPlaying)
                            PlayStream(PlayingStreamInfo);
                        // RoomOpen and LiveStart are sent even for a repeated notice; RoomOpen
                        // also clears VideoStop in this view model.
                        CenterUtility.MsgTo(ZenterixLiveEventType.RoomOpen, lPresenterUid);
                        CenterUtility.MsgTo(ZenterixLiveEventType.LiveStart, lPresenterUid);
                    });
                }
                else if (e.iUri == 8001)
                {
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // StopAtion is null until the page has set it, and then the player is left
                        // running.
                        StopAtion?.Invoke();
                        CenterUtility.MsgTo(ZenterixLiveEventType.LiveEnd, 0);
                    });
                }
                else if(e.iUri == 8006)
                {
                    JceInputStream st = new JceInputStream(e.sMsg.ToArray());
                    ZENTERIX.AttendeeCountNotice pack = new ZENTERIX.AttendeeCountNotice();
                    pack.ReadFrom(st);
                    // Only popularity changes here; all other room fields keep their values.
                    lPopularity = pack.iAttendeeCount;
                }
            } catch { }
        }
    }

}
