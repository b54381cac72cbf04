/*
 * Keeps a home-page list of four fixed game sections, one row per section, and fills each row with
 * a live-list reply. Init creates the rows. reqData requests every section in turn when data is
 * missing or stale, and the home-live-list push can fill a matching row between requests. Both
 * paths stamp the shared _lastDataTime, which reqData uses to judge staleness.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ZENTERIX;

namespace Zenterix.ViewModel
{
    public class WelcomeModel : ViewModelBase
    {
        ObservableCollection<WelcomeListItem> _welList = new ObservableCollection<WelcomeListItem>();
        public ObservableCollection<WelcomeListItem> WelList
        {
            get { return _welList; }
            set { Set(() => WelList, ref _welList, value); }
        }
        /// <summary>
        /// Page size for each section request. Init replaces the default 6 with a figure worked out
        /// from the screen width.
        /// </summary>
        public int MaxCount { get; set; } = 6;
        private List<GameTitleItem> _listGame;
        /// <summary>
        /// Ticks of the last reply stored by either path. This one timestamp covers every row.
        /// </summary>
        long _lastDataTime;
        public WelcomeModel()
        {
            WpfNetService.WebSocketService.Instance().EventHomeLiveList += WelcomeModel_EventHomeLiveList;
            Init();
        }

        /// <summary>
        /// A push is matched to a row by the first live's iGameId. Only the first matching row is
        /// updated, and an empty live list changes nothing.
        /// </summary>
        private void WelcomeModel_EventHomeLiveList(object sender, object e)
        {
            if (e is MGetLiveListRsp rsp)
            {
                if (rsp.vLives.Count > 0)
                {
                    foreach (var live in WelList)
                    {
                        if (live.GameData.GameID == rsp.vLives.First().iGameId)
                        {
                            live.TitleVisible = Visibility.Visible;
                            live.listRsp = rsp;
                            _lastDataTime = DateTime.Now.Ticks;
                            break;
                        }
                    }
                }
            }
        }

        private void Init()
        {
            // Fits 300-unit tiles into the screen width minus the border and 80 units of margin.
            // For example, width 1920 and border 1 give 1839 / 300 = 6.13, truncated to 6.
            MaxCount = (int)((SystemParameters.PrimaryScreenWidth - SystemParameters.BorderWidth - 60D - 20D)
                /300);
            _listGame = new List<GameTitleItem>();
            _listGame.Add(new GameTitleItem(1, "英雄联盟"));
            _listGame.Add(new GameTitleItem(1964, "主机游戏"));
            _listGame.Add(new GameTitleItem(1663, "星秀"));
            _listGame.Add(new GameTitleItem(2135, "一起看"));
            foreach (var item in _listGame)
            {
                WelcomeListItem itemModel = new WelcomeListItem();
                itemModel.GameData = item;
                WelList.Add(itemModel);
            }
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="bUpdateNow">是否立即更新</param>
        /// <returns></returns>
        public async Task reqData(bool bUpdateNow = false)
        {
            try
            {
                // DateTime ticks are 100 ns each, so 1800000000 ticks is 180 seconds. With
                // bUpdateNow, the divisor 60 shortens the window to 3 seconds.
                int m = bUpdateNow ? 60 : 1;
                // First() reads the row Init made for the first game. Data is fetched when that
                // row has never had a reply or when the last stored reply is older than the
                // window.
                if (WelList.First().listRsp == null ||
                    ((DateTime.Now.Ticks - _lastDataTime) > (1800000000 / m)))
                {
                    // Sections are requested one after another. A null reply leaves its row
                    // unchanged and does not touch _lastDataTime.
                    for (int i = 0; i < _listGame.Count; i++)
                    {
                        MGetLiveListReq req = new MGetLiveListReq();
                        WpfNetService.WebSocketService.FillReqData(req);
                        req.iPage = 0;
                        req.iPageSize = MaxCount;
                        req.iSectionId = _listGame[i].GameID;
                        MGetLiveListRsp rsp = await WpfNetService.WebSocketService.Instance().ReqData<MGetLiveListReq,
                            MGetLiveListRsp>(req, "getMLiveList", -2, false, "liveui");
                        if (rsp != null)
                        {
                            GameTitleItem game = _listGame[i];
                            WelcomeListItem itemModel = WelList.FirstOrDefault(x => x.GameData == game);
                            if (itemModel == null)
                            {
                                itemModel = new WelcomeListItem();
                                itemModel.GameData = game;
                                WelList.Add(itemModel);
                            }
                            itemModel.listRsp = rsp;
                            itemModel.TitleVisible = Visibility.Visible;
                            // Each reply fills the row created in Init for its game; a new row is
                            // added only when none exists.
                            _lastDataTime = DateTime.Now.Ticks;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
