/*
 * Runs one keyword search that asks for up to 1000 lives and presenters, keeps the answer in
 * _searchRsp and fills the game, summary, live and presenter lists from it. The increase methods
 * then grow the live and presenter lists from that kept answer without a new request, and Clean
 * drops it. The history is read from Settings once, in the private constructor behind Instance,
 * and written back in full after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Wup.Jce;
using WpfNetService;
using ZENTERIX;
using ZentaRa.Local;
using Zenterix.Properties;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// Search (liveui.getResultByKeyWord) and its history. One request brings every match; the
    /// summary tab shows the first few, the live and presenter tabs grow as they scroll.
    /// </summary>
    public class SearchViewModel : ViewModelBase
    {
        const int _iSummary = 6;
        const int _iFirstPage = 24;
        const int _iIncrease = 12;
        const int _iMaxHistory = 7;

        static SearchViewModel _instance;

        public static SearchViewModel Instance()
        {
            return _instance ?? (_instance = new SearchViewModel());
        }

        private GetResultByKeyWordRsp _searchRsp;

        public ObservableCollection<SSGameInfo> vGameInfo { get; } = new ObservableCollection<SSGameInfo>();
        public ObservableCollection<LiveChannelInfo> vSummaryLive { get; } = new ObservableCollection<LiveChannelInfo>();
        public ObservableCollection<SSPresenterInfo> vSummaryPresenter { get; } = new ObservableCollection<SSPresenterInfo>();
        public ObservableCollection<LiveChannelInfo> vLive { get; } = new ObservableCollection<LiveChannelInfo>();
        public ObservableCollection<SSPresenterInfo> vPresenter { get; } = new ObservableCollection<SSPresenterInfo>();
        /// <summary>
        /// Newest first, kept in Settings.SearchHistory (Base64 of a Jce SearchHistory).
        /// </summary>
        public ObservableCollection<string> vHistory { get; } = new ObservableCollection<string>();

        private SearchViewModel()
        {
            try
            {
                // An empty setting means no saved history. A non-empty one is Base64 text holding
                // a Jce SearchHistory.
                if (Settings.Default.SearchHistory.Length > 0)
                {
                    var history = new SearchHistory();
                    history.ReadFrom(new JceInputStream(Convert.FromBase64String(Settings.Default.SearchHistory)));
                    foreach (var word in history.vHistory ?? new List<string>())
                    {
                        vHistory.Add(word);
                    }
                }
            }
            catch
            {
                // A setting that fails to decode, as Base64 or as Jce, is wiped and saved, so the
                // next start reads an empty history.
                Settings.Default.SearchHistory = "";
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// A missing answer leaves the lists as they were; the word enters the history only with
        /// an answer.
        /// </summary>
        public async Task reqData(string keyword)
        {
            // Every exception, including one from the request, is swallowed. If one comes after
            // Clean, the lists stay partly filled.
            try
            {
                GetResultByKeyWordReq req = new GetResultByKeyWordReq();
                WebSocketService.FillReqData(req);
                req.sKeyWord = keyword;
                req.iLiveFirstPageNum = 1;
                req.iPresentFirstPageNum = 1;
                // With first page 1 and size 1000, one answer carries every match that the tabs
                // later page through locally.
                req.iLivePageSize = 1000;
                req.iPresentPageSize = 1000;
                req.iTerminalType = 4;
                var rsp = await WebSocketService.Instance().ReqDataAsync<GetResultByKeyWordReq, GetResultByKeyWordRsp>(req, WebSocketService.Func_ResultByKeyWord, true, WebSocketService.Const_LiveUiServant);
                if (rsp == null)
                {
                    return;
                }
                // The history is saved before the lists change. Clean nulls _searchRsp, so the new
                // answer must be stored after it.
                insertHistory(keyword);
                Clean();
                _searchRsp = rsp;
                // All games are shown, since count equals the source's length.
                fill(vGameInfo, rsp.vGameInfo, rsp.vGameInfo?.Count ?? 0);
                fill(vSummaryLive, rsp.vSubChannelInfo, _iSummary);
                fill(vSummaryPresenter, rsp.vPresenterInfo, _iSummary);
                fill(vLive, rsp.vSubChannelInfo, _iFirstPage);
                fill(vPresenter, rsp.vPresenterInfo, _iFirstPage);
            }
            catch
            {
            }
        }

        public void increaseLiveData()
        {
            // After Clean, _searchRsp is null and fill adds nothing. With 24 shown, count is 36,
            // so items 25 to 36 are added.
            fill(vLive, _searchRsp?.vSubChannelInfo, vLive.Count + _iIncrease);
        }

        public void increasePresenterData()
        {
            fill(vPresenter, _searchRsp?.vPresenterInfo, vPresenter.Count + _iIncrease);
        }

        public void Clean()
        {
            _searchRsp = null;
            vGameInfo.Clear();
            vSummaryLive.Clear();
            vSummaryPresenter.Clear();
            vLive.Clear();
            vPresenter.Clear();
        }

        public void CleanHistoryRecord()
        {
            vHistory.Clear();
            // An empty list is still saved as a SearchHistory with no words, not as an empty
            // string.
            saveHistory();
        }

        /// <summary>
        /// Adds the items of source after those already shown, up to count in all.
        /// </summary>
        private static void fill<T>(ObservableCollection<T> target, List<T> source, int count)
        {
            if (source == null)
            {
                return;
            }
            // This assumes target holds a prefix of source, which holds while only fill adds to
            // these lists after Clean. With target 6 and count 6, Take(0) adds nothing. A shorter
            // source adds only what remains.
            foreach (var item in source.Skip(target.Count).Take(count - target.Count))
            {
                target.Add(item);
            }
        }

        /// <summary>
        /// A repeated word moves to the front; at most _iMaxHistory are kept.
        /// </summary>
        private void insertHistory(string keyword)
        {
            // Remove does nothing when the word is absent, so a new word is simply inserted at the
            // front.
            vHistory.Remove(keyword);
            vHistory.Insert(0, keyword);
            // With 7 words kept, an eighth new word pushes out the oldest, the last one.
            while (vHistory.Count > _iMaxHistory)
            {
                vHistory.RemoveAt(vHistory.Count - 1);
            }
            saveHistory();
        }

        private void saveHistory()
        {
            var os = new JceOutputStream();
            new SearchHistory { vHistory = vHistory.ToList() }.WriteTo(os);
            Settings.Default.SearchHistory = Convert.ToBase64String(os.toByteArray());
            Settings.Default.Save();
        }
    }
}
