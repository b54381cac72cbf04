using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using WpfNetService;
using ZENTERIX;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// The live list of one game (getMLiveList with the game id as section), a page at a time:
    /// reqData loads the first page, scrolling to the bottom appends the next.
    /// </summary>
    public class GameCategoryModel : ViewModelBase
    {
        private int _gameId = -1;
        private int _pageSize = 120;
        private int _page = 0;
        private bool _bLoading = false;
        private long _lastDataTime = 0;

        public ObservableCollection<GameLiveInfo> vLives { get; } = new ObservableCollection<GameLiveInfo>();

        /// <summary>
        /// The same game's list is kept for Const_UpdateTime (3 minutes) unless bForce.
        /// </summary>
        public async Task reqData(int gameId, int count, bool bForce = false)
        {
            if (!bForce && gameId == _gameId && vLives.Count > 0 && DateTime.Now.Ticks - _lastDataTime < WebSocketService.Const_UpdateTime)
            {
                return;
            }
            _gameId = gameId;
            _pageSize = count;
            _page = 0;
            var rsp = await reqPage(0);
            if (rsp != null && rsp.vLives != null)
            {
                vLives.Clear();
                foreach (var live in rsp.vLives)
                {
                    vLives.Add(live);
                }
                _lastDataTime = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Asks the next page only when the pages so far came full, one request at a time, and up
        /// to Const_MaxShowGameCout rooms.
        /// </summary>
        public async Task increaseGameLive()
        {
            if (_bLoading || _gameId < 0 || vLives.Count < (_page + 1) * _pageSize || vLives.Count >= WebSocketService.Const_MaxShowGameCout)
            {
                return;
            }
            _bLoading = true;
            try
            {
                var rsp = await reqPage(_page + 1);
                if (rsp != null && rsp.vLives != null && rsp.vLives.Count > 0)
                {
                    _page++;
                    foreach (var live in rsp.vLives)
                    {
                        vLives.Add(live);
                    }
                }
            }
            finally
            {
                _bLoading = false;
            }
        }

        /// <summary>
        /// Keeps the first page and drops the pages scrolling added.
        /// </summary>
        public void CleanPart()
        {
            while (vLives.Count > _pageSize)
            {
                vLives.RemoveAt(vLives.Count - 1);
            }
            _page = 0;
        }

        public override void Cleanup()
        {
            vLives.Clear();
            _gameId = -1;
            _page = 0;
            base.Cleanup();
        }

        private Task<MGetLiveListRsp> reqPage(int page)
        {
            MGetLiveListReq req = new MGetLiveListReq();
            WebSocketService.FillReqData(req);
            req.iPage = page;
            req.iPageSize = _pageSize;
            req.iSectionId = _gameId;
            return WebSocketService.Instance().ReqDataAsync<MGetLiveListReq, MGetLiveListRsp>(req, WebSocketService.Func_LiveList, true, WebSocketService.Const_LiveUiServant);
        }
    }
}
