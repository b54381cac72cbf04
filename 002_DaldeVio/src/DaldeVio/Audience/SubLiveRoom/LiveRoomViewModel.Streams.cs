/*
 * Turns a room's stream description into selectable playback lines and starts one of them.
 * reqLivingInfoAsync fetches the room info, copies its notice into the view model, builds the
 * lines with GetCdnStream and plays PlayingStreamInfo; the begin-live push handler feeds
 * GetCdnStream in the same way. GetCdnStream picks a CDN by weighted random choice and a bitrate
 * from the PC default. It builds one LineInfo per CDN, each holding one StreamRateInfo per
 * bitrate. PlayStream resolves a StreamRateInfo to a URI, through GetYYUri for OLD_YY and
 * GetCdnUri otherwise, and falls back to GetYYUri(0) when that URI is not usable.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using DaldeVio.ViewModel;
using ZenterixModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Wup.Jce;


namespace DaldeVio.Audience.SubLiveRoom
{
    public partial class LiveRoomViewModel
    {
        /// <summary>
        /// Returns true only when a response arrives and is applied; a null response or an
        /// exception returns false.
        /// </summary>
        public async Task<bool> reqLivingInfoAsync(long tid, long sid)
        {
            try
            {
                sAvatarUrl = "";
                ZENTERIX.GetLivingInfoReq req = new GetLivingInfoReq();
                req.tId = new ZENTERIX.UserId();
                req.lTopSid = tid;
                req.lSubSid = sid;
                // Set before the request, so lTid and lSid keep the requested ids even when the
                // request fails.
                lTid = tid;
                lSid = sid;
                ZENTERIX.GetLivingInfoRsp rsq = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetLivingInfoReq, ZENTERIX.GetLivingInfoRsp>(req, "getLivingInfo", true, "liveui");
                if (null != rsq)
                {
                    LivingInfoRsp = rsq;
                    lPresenterUid = LivingInfoRsp.tNotice.lPresenterUid;
                    sAvatarUrl = LivingInfoRsp.tNotice.sAvatarUrl;
                    sLiveDesc = LivingInfoRsp.tNotice.sLiveDesc;
                    sLiveNick = LivingInfoRsp.tNotice.sNick;
                    sGameName = LivingInfoRsp.tNotice.sGameName;
                    iGameId = LivingInfoRsp.tNotice.iGameId;
                    lPopularity = LivingInfoRsp.tNotice.lAttendeeCount;
                    GetCdnStream(LivingInfoRsp.tNotice.iPCDefaultBitRate, LivingInfoRsp.tNotice.vMultiStreamInfo, LivingInfoRsp.tNotice.vStreamInfo, LivingInfoRsp.tNotice.vCdnList);
                    // PlayStream is async void and is not awaited, so this method can return
                    // before the stream URI is resolved.
                    PlayStream(PlayingStreamInfo);

                    CenterUtility.MsgTo(ZenterixLiveEventType.RoomOpen, lPresenterUid);
                    // RoomOpen is sent for every response; LiveStart is sent only when bIsLiving
                    // is non-zero.
                    if (rsq.bIsLiving != 0)
                        CenterUtility.MsgTo(ZenterixLiveEventType.LiveStart, lPresenterUid);

                    return true;
                }
            }
            catch { }
            return false;
        }

        

        public string GetYYUri(int iRate)
        {
            try
            {
                // Throws, and so returns "", when LivingInfoRsp is null; the channel ids come from
                // lTid and lSid, not from the response.
                return MakeupPlayURI.MakeupYYURI(iRate, LivingInfoRsp.tNotice.iGameId, lTid, lSid, 0);
            } catch { }
            return "";
        }

        public async Task<string> GetWSURI(int iRate)
        {
            try
            {
                if(null != LivingInfoRsp && null != LivingInfoRsp.tNotice) {
                    string strName = "";
                    string strUrl = "";
                    // Takes the first WS entry; if there is none, an empty name and url are passed
                    // on.
                    foreach (var item in LivingInfoRsp.tNotice.vStreamInfo) {
                        if(item.sCdnType == "WS") { 
                            strName = item.sStreamName;
                            strUrl = item.sFlvUrl;
                            break;
                        }
                    }
                    return await MakeupPlayURI.MakeupWSAsync(iRate, LivingInfoRsp.tNotice.lPresenterUid, strName, strUrl);
                }
            } catch { }
            return "";
        }
        public async Task<string> GetCdnUri(StreamRateInfo stream)
        {
            try
            {
                // A null stream or missing parts throw here, and the method returns "".
                int iBitrate = stream.MultiStreamInfo.iBitRate;
                string strName = stream.StreamInfo.sStreamName;
                string strUrl = stream.StreamInfo.sFlvUrl;
                Int64 iPresenterUid = stream.StreamInfo.lPresenterUid;

                // Used for every CDN other than OLD_YY, with the stream's own bitrate and
                // presenter.
                return await MakeupPlayURI.MakeupWSAsync(iBitrate, iPresenterUid, strName, strUrl);
            }
            catch { }
            return "";
        }

        private ObservableCollection<LineInfo> _vLineStreamInfo = new ObservableCollection<LineInfo>();  
        public ObservableCollection<LineInfo> vLineStreamInfo
        {
            get { return _vLineStreamInfo; }
            set { Set("vLineStreamInfo", ref _vLineStreamInfo, value); }
        }

        private void GetCdnStream(int iPcDefaultRate, List<ZENTERIX.MultiStreamInfo> vMultiStreamInfo, List<ZENTERIX.StreamInfo> vStreamInfo, List<string> vCdnList)
        {
            try
            {
                // Returns before clearing anything, so with an empty list the previous lines and
                // PlayingStreamInfo stay.
                if (null == vMultiStreamInfo || vMultiStreamInfo.Count <= 0) return;
                if (null == vStreamInfo || vStreamInfo.Count <= 0) return;

                vLineStreamInfo.Clear();
                bool bIsHaveEncodecTypeIsOne = false;
                bool bIsAddOld265YY = false;
                PlayingStreamInfo = null;

                // Weighted pick: nPlayingLine is 1..100, and each stream's iPCPriorityRate is
                // subtracted until one is at least the remainder. With WS 60 and AL 40, a roll of
                // 75 leaves 15 after WS, so AL wins. If the weights run out first, OLD_YY is kept.
                double nPlayingLine = rnd.Next() % 100 + 1;
                //获取当前播放线路
                string strCdnName = "OLD_YY";
                foreach (var item in vStreamInfo)
                {
                    if(item.iPCPriorityRate >= nPlayingLine)
                    {
                        strCdnName = item.sCdnType;
                        break;
                    }
                    nPlayingLine -= item.iPCPriorityRate;
                }

                var iPlayingIndex = 0;
                sPlayingRateName = vMultiStreamInfo[0].sDisplayName;
                // Searches from the end for the PC default bitrate; with no match the index stays
                // 0 and the first entry's display name is shown.
                for (var i = vMultiStreamInfo.Count - 1; i >= 0; i--)
                {
                    if (vMultiStreamInfo[i].iBitRate == iPcDefaultRate)
                    {
                        iPlayingIndex = i;
                        sPlayingRateName = vMultiStreamInfo[i].sDisplayName;
                        break;
                    }
                }
                // Codec-type-1 entries get no StreamRateInfo, so index 0 moves to the next entry.
                // If a match lands on a codec-type-1 entry at any other position, no stream
                // matches and PlayingStreamInfo stays null.
                if (iPlayingIndex == 0 && vMultiStreamInfo[0].iCodecType == 1)
                    iPlayingIndex++;

                // Known CDN types get fixed labels. Other types are numbered from 6 in the order
                // they appear, so two unknown types become 线路6 and 线路7.
                int iLineIndex = 6;
                foreach(var StreamInfo in vStreamInfo)
                {
                    string strLine = "";
                    if (StreamInfo.sCdnType == "OLD_YY")
                        strLine = "线路0：";
                    else if (StreamInfo.sCdnType == "WS")
                        strLine = "线路1：";
                    else if (StreamInfo.sCdnType == "AL")
                        strLine = "线路3：";
                    else if (StreamInfo.sCdnType == "ZENTERIX")
                        strLine = "线路4：";
                    else if (StreamInfo.sCdnType == "TX")
                        strLine = "线路5：";
                    else
                    {
                        strLine = "线路" + iLineIndex.ToString() + "：";
                        iLineIndex++;
                    }

                    LineInfo newLine = new LineInfo();
                    newLine.sLineName = strLine;
                    newLine.vStreamRateInfo = new ObservableCollection<StreamRateInfo>();
                    // iCounts also counts skipped entries, so it stays equal to the position in
                    // vMultiStreamInfo that iPlayingIndex refers to.
                    var iCounts = 0;
                    foreach (var multiStreamInfo in vMultiStreamInfo)
                    {
                        if (multiStreamInfo.iCodecType == 1)
                        {
                            bIsHaveEncodecTypeIsOne = true;
                            bIsAddOld265YY = true;
                            iCounts++;
                            continue;
                        }
                        // After a codec-type-1 entry, the next entry on the OLD_YY line gets
                        // iBitRate 0. A separate copy is used so other lines keep the original rate.
                        var lineMultiStreamInfo = multiStreamInfo;
                        if (bIsHaveEncodecTypeIsOne && bIsAddOld265YY && StreamInfo.sCdnType == "OLD_YY")
                        {
                            lineMultiStreamInfo = new ZENTERIX.MultiStreamInfo();
                            lineMultiStreamInfo.sDisplayName = multiStreamInfo.sDisplayName;
                            lineMultiStreamInfo.iCodecType = multiStreamInfo.iCodecType;
                            lineMultiStreamInfo.iBitRate = 0;
                            bIsAddOld265YY = false;
                        }
                        StreamRateInfo newStream = new StreamRateInfo();
                        newStream.MultiStreamInfo = lineMultiStreamInfo;
                        newStream.StreamInfo = StreamInfo;
                        // The tag joins the CDN type and bitrate, for example WS_2000, or OLD_YY_0
                        // for the zero-rate entry.
                        newStream.sCheckTag = StreamInfo.sCdnType+"_"+lineMultiStreamInfo.iBitRate;
                        newLine.vStreamRateInfo.Add(newStream);
                        // The first entry on the chosen CDN at the chosen position becomes the
                        // stream to play.
                        if(strCdnName == StreamInfo.sCdnType && iCounts==iPlayingIndex && null == PlayingStreamInfo)
                        {
                            PlayingStreamInfo = newStream;
                        }
                        iCounts++;
                    }
                    vLineStreamInfo.Add(newLine);
                }
            } catch { }
        }
        /// <summary>
        /// As async void it cannot be awaited by callers, and every exception ends in the catch
        /// below.
        /// </summary>
        public async void PlayStream(StreamRateInfo stream)
        {
            try {
                string strUri = "";
                if (null != stream)
                {
                    if(stream.StreamInfo.sCdnType == "OLD_YY")
                        strUri = GetYYUri(stream.MultiStreamInfo.iBitRate);
                    else
                        strUri = await GetCdnUri(stream);
                }

                // An empty or relative string fails this check. The fallback then plays
                // GetYYUri(0) and leaves sPlayingRateName and sPlayingCheckTag unchanged.
                if(Uri.IsWellFormedUriString(strUri, UriKind.Absolute)) {
                    sPlayingRateName = stream.MultiStreamInfo.sDisplayName;
                    sPlayingCheckTag = stream.sCheckTag;
                    PlayAtion?.Invoke(strUri);
                }else
                    PlayAtion?.Invoke(GetYYUri(0));
            } catch { }
        }
    }

}
