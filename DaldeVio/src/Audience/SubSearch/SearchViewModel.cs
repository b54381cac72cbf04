/*
 * A keyword search view model with a local search history. SearchAsync sends one request that asks
 * for up to 1000 presenters and 1000 live channels. When a response comes back, it saves the
 * keyword to the history, keeps the response in SearchDataRsp and calls updateData to rebuild
 * every bound list from it. Later paging only copies more items out of that stored response, so
 * the increase methods do nothing until a search has succeeded. The history is a LocalSearchRecord
 * stored as a Base64 Jce string in application settings: initRecord reads it when the object is
 * built, and insertRecord and DeleteRecord write it back.
 */
using GalaSoft.MvvmLight;
using DaldeVio.LocalProtocol;
using ZENTERIX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;

namespace DaldeVio.Audience.SubSearch
{
    public class SearchViewModel : ViewModelBase
    {
        /// <summary>
        /// These limits apply only to the summary lists, which are filled by updateData from index
        /// 0 of the response.
        /// </summary>
        const int _iMaxPresentPageSize = 15;
        const int _iMaxLivePageSize = 6;
        /// <summary>
        /// These are the starting sizes of the full lists and the step sizes used when paging. For
        /// example, with 50 presenters in the response, vPresenterInfo starts with 30, the first
        /// increasePresenterData makes it 45, the second makes it 50, and later calls add nothing.
        /// </summary>
        const int _iMaxPresenter = 30;
        const int _iIncreasePresenter = 15;
        const int _iMaxLive = 24;
        const int _iIncreaseLive = 12;

        /// <summary>
        /// Instance() fills this on its first call. The constructor is also public, so code that
        /// uses new gets a separate object with its own history and results.
        /// </summary>
        static SearchViewModel _instance = null;

        /// <summary>
        /// SearchAsync sets this to the keyword wrapped in quotation marks for display, while
        /// sSearchKey2 holds the raw keyword.
        /// </summary>
        string _sSearchKey = null;
        string _sSearchKey2 = null;

        /// <summary>
        /// These counts come from the totals in the response, not from the list lengths, so they
        /// can be larger than the number of items actually shown.
        /// </summary>
        int _iSearchCount = 0;
        int _iLiveCount = 0;
        int _iPresenterCount = 0;

        LocalSearchRecord _searchRecord = new LocalSearchRecord();

        GetResultByKeyWordRsp _searchDataRsp = null;

        ObservableCollection<SSGameInfo> _vGameInfo = new ObservableCollection<SSGameInfo>();
        Visibility _GameInfoVisible = Visibility.Collapsed;
        ObservableCollection<SSPresenterInfo> _vSummaryPresenterInfo = new ObservableCollection<SSPresenterInfo>();
        Visibility _SummaryPresenterVisible = Visibility.Collapsed;
        ObservableCollection<LiveChannelInfo> _vSummarySubChannelInfo = new ObservableCollection<LiveChannelInfo>();
        Visibility _SummarySubChannelVisible = Visibility.Collapsed;
        ObservableCollection<SSPresenterInfo> _vPresenterInfo = new ObservableCollection<SSPresenterInfo>();
        ObservableCollection<LiveChannelInfo> _vSubChannelInfo = new ObservableCollection<LiveChannelInfo>();
        int _iSelectIndex = 0;

        /// <summary>
        /// The object is created on the first call, and later calls return that same object.
        /// </summary>
        public static SearchViewModel Instance()
        {
            if (null == _instance)
            {
                _instance = new SearchViewModel();
            }

            return _instance;
        }

        public SearchViewModel()
        {
            this.initRecord();
        }

        #region 数据绑定

        public string sSearchKey
        {
            get { return this._sSearchKey; }
            set { Set(() => sSearchKey, ref _sSearchKey, value); }
        }

        public string sSearchKey2
        {
            get { return this._sSearchKey2; }
            set { Set(() => sSearchKey2, ref _sSearchKey2, value); }
        }

        public int iSearchCount
        {
            get { return this._iSearchCount; }
            set { Set(() => iSearchCount, ref _iSearchCount, value); }
        }

        public int iLiveCount
        {
            get { return this._iLiveCount; }
            set { Set(() => iLiveCount, ref _iLiveCount, value); }
        }

        public int iPresenterCount
        {
            get { return this._iPresenterCount; }
            set { Set(() => iPresenterCount, ref _iPresenterCount, value); }
        }

        public LocalSearchRecord SearchRecord
        {
            get { return this._searchRecord; }
            set { Set(() => SearchRecord, ref _searchRecord, value); }
        }

        public GetResultByKeyWordRsp SearchDataRsp
        {
            get { return this._searchDataRsp; }
            set 
            { 
                Set(() => SearchDataRsp, ref _searchDataRsp, value); 
            }
        }

        public int iSelectIndex
        {
            get { return this._iSelectIndex; }
            set
            {
                Set(() => iSelectIndex, ref _iSelectIndex, value);
            }
        }

        public ObservableCollection<SSGameInfo> vGameInfo
        {
            get { return this._vGameInfo; }
            set
            {
                Set(() => vGameInfo, ref _vGameInfo, value);
            }
        }

        public Visibility GameInfoVisible
        {
            get { return this._GameInfoVisible; }
            set
            {
                Set(() => GameInfoVisible, ref _GameInfoVisible, value);
            }
        }

        public ObservableCollection<SSPresenterInfo> vSummaryPresenterInfo
        {
            get { return this._vSummaryPresenterInfo; }
            set
            {
                Set(() => vSummaryPresenterInfo, ref _vSummaryPresenterInfo, value);
            }
        }

        public Visibility SummaryPresenterVisible
        {
            get { return this._SummaryPresenterVisible; }
            set
            {
                Set(() => SummaryPresenterVisible, ref _SummaryPresenterVisible, value);
            }
        }

        public ObservableCollection<LiveChannelInfo> vSummarySubChannelInfo
        {
            get { return this._vSummarySubChannelInfo; }
            set
            {
                Set(() => vSummarySubChannelInfo, ref _vSummarySubChannelInfo, value);
            }
        }

        public Visibility SummarySubChannelVisible
        {
            get { return this._SummarySubChannelVisible; }
            set
            {
                Set(() => SummarySubChannelVisible, ref _SummarySubChannelVisible, value);
            }
        }

        public ObservableCollection<SSPresenterInfo> vPresenterInfo
        {
            get { return this._vPresenterInfo; }
            set
            {
                Set(() => vPresenterInfo, ref _vPresenterInfo, value);
            }
        }

        public ObservableCollection<LiveChannelInfo> vSubChannelInfo
        {
            get { return this._vSubChannelInfo; }
            set
            {
                Set(() => vSubChannelInfo, ref _vSubChannelInfo, value);
            }
        }

        #endregion

        #region 历史记录

        /// <summary>
        /// SearchRecord and its vSearch are made non-null before loading, so the history lists
        /// exist even when the stored setting is empty.
        /// </summary>
        private void initRecord()
        {
            try
            {
                if (null == this.SearchRecord)
                {
                    this.SearchRecord = new LocalSearchRecord();
                }

                if (null == this.SearchRecord.vSearch)
                {
                    this.SearchRecord.vSearch = new ObservableCollection<string>();
                }

                // If the setting holds no text, the history stays as the empty record created
                // above.
                var record = Properties.Settings.Default.SearchRecord;
                if (record.Length > 0)
                {
                    var inputStream = new Wup.Jce.JceInputStream(Convert.FromBase64String(record));
                    var localRecord = new LocalSearchRecord();
                    localRecord.ReadFrom(inputStream);

                    this.SearchRecord = localRecord;

                    // This loop drops empty entries from the loaded history. It runs backward so
                    // that RemoveAt does not shift entries the loop has not checked yet.
                    for (int index = this.SearchRecord.vSearch.Count - 1; index >= 0; --index)
                    {
                        if (this.SearchRecord.vSearch[index].Length <= 0)
                        {
                            this.SearchRecord.vSearch.RemoveAt(index);
                        }
                    }
                }
            }
            catch
            {
                // Any failure while decoding, such as a bad Base64 string or a read error, blanks
                // the stored setting and saves it. The next start then begins with an empty
                // history instead of failing again.
                Properties.Settings.Default.SearchRecord = "";
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The keyword is moved to the front of the history. A new keyword first drops the last
        /// entry only when there are more than 6 entries. For example, 7 entries plus a new keyword
        /// becomes 7 again, while 6 entries becomes 7. A repeated keyword is removed and inserted
        /// again, so the count stays the same.
        /// </summary>
        private void insertRecord(string keyword)
        {
            try
            {
                // An empty keyword is ignored. A null keyword throws here, and the empty catch
                // below swallows it.
                if (keyword.Length <= 0)
                {
                    return;
                }

                if (null == this.SearchRecord)
                {
                    this.SearchRecord = new LocalSearchRecord();
                }

                if (null == this.SearchRecord.vSearch)
                {
                    this.SearchRecord.vSearch = new ObservableCollection<string>();
                }

                if (this.SearchRecord.vSearch.Contains(keyword))
                {
                    this.SearchRecord.vSearch.Remove(keyword);
                }
                else if (this.SearchRecord.vSearch.Count > 6)
                {
                    this.SearchRecord.vSearch.RemoveAt(SearchRecord.vSearch.Count - 1);
                }

                this.SearchRecord.vSearch.Insert(0, keyword);

                // The whole record is re-serialized as Jce bytes and then as a Base64 string,
                // which is the same format that initRecord reads.
                var outputStream = new Wup.Jce.JceOutputStream();
                this.SearchRecord.WriteTo(outputStream);
                var record = Convert.ToBase64String(outputStream.toByteArray());

                Properties.Settings.Default.SearchRecord = record;
            }
            catch
            {

            }
        }

        /// <summary>
        /// The stored setting is rewritten only when the keyword is actually in the history. Any
        /// exception, for example when vSearch is null, is silently ignored.
        /// </summary>
        public void DeleteRecord(string keyword)
        {
            try
            {
                if (this.SearchRecord.vSearch.Contains(keyword))
                {
                    this.SearchRecord.vSearch.Remove(keyword);

                    var outputStream = new Wup.Jce.JceOutputStream();
                    this.SearchRecord.WriteTo(outputStream);
                    var record = Convert.ToBase64String(outputStream.toByteArray());

                    Properties.Settings.Default.SearchRecord = record;
                }
            }
            catch
            {

            }
        }

        #endregion

        #region 数据绑定

        /// <summary>
        /// All five lists are cleared and the three sections hidden before the null check. If there
        /// is no response, the view is left empty instead of showing the old results.
        /// </summary>
        private void updateData()
        {
            this.vGameInfo.Clear();
            this.vSummaryPresenterInfo.Clear();
            this.vSummarySubChannelInfo.Clear();
            
            this.vPresenterInfo.Clear();
            this.vSubChannelInfo.Clear();

            this.GameInfoVisible = Visibility.Collapsed;
            this.SummaryPresenterVisible = Visibility.Collapsed;
            this.SummarySubChannelVisible = Visibility.Collapsed;

            if(null == this.SearchDataRsp)
            {
                return;
            }

            this.iSearchCount = this.SearchDataRsp.iLiveTotalNum + this.SearchDataRsp.iPresentTotalNum;
            this.iPresenterCount = this.SearchDataRsp.iPresentTotalNum;
            this.iLiveCount = this.SearchDataRsp.iLiveTotalNum;

            // The game section becomes visible only when the response contains at least one game.
            foreach (var gameInfo in this.SearchDataRsp.vGameInfo)
            {
                this.vGameInfo.Add(gameInfo);
                this.GameInfoVisible = Visibility.Visible;
            }

            // Each loop stops at whichever is smaller, the cap or the response length. For
            // example, with 4 channels the summary and full channel lists both get 4 items and the
            // channel section becomes visible. Both presenter lists start at index 0, so the first
            // 15 presenters appear in the summary and again in the full list.
            for (var index = 0; index < _iMaxPresentPageSize; index++ )
            {
                if (index >= this.SearchDataRsp.vPresenterInfo.Count)
                {
                    break;
                }

                this.vSummaryPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[index]);
                this.SummaryPresenterVisible = Visibility.Visible;
            }

            for (var index = 0; index < _iMaxLivePageSize; index++ )
            {
                if (index >= this.SearchDataRsp.vSubChannelInfo.Count)
                {
                    break;
                }

                this.vSummarySubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[index]);
                this.SummarySubChannelVisible = Visibility.Visible;
            }

            for (var index = 0; index < _iMaxPresenter; index++ )
            {
                if (index >= this.SearchDataRsp.vPresenterInfo.Count)
                {
                    break;
                }

                this.vPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[index]);
            }

            for (var index = 0; index < _iMaxLive; index++)
            {
                if (index >= this.SearchDataRsp.vSubChannelInfo.Count)
                {
                    break;
                }

                this.vSubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[index]);
            }
        }

        /// <summary>
        /// This continues from the current length of vSubChannelInfo. For example, with 24 channels
        /// shown and 30 in the response, it appends indices 24 to 29 and then stops, since the list
        /// already holds everything.
        /// </summary>
        public void increaseLiveData()
        {
            if (null == this.SearchDataRsp)
            {
                return;
            }

            var count = this.vSubChannelInfo.Count;
            for (var index = count; index < count + _iIncreaseLive; index++ )
            {
                if (index >= this.SearchDataRsp.vSubChannelInfo.Count)
                {
                    break;
                }

                this.vSubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[index]);
            }
        }

        /// <summary>
        /// This works like increaseLiveData but adds 15 presenters per call, taken from
        /// SearchDataRsp.vPresenterInfo.
        /// </summary>
        public void increasePresenterData()
        {
            if(null == this.SearchDataRsp)
            {
                return;
            }

            var count = this.vPresenterInfo.Count;
            for (var index = count; index < count + _iIncreasePresenter; index++)
            {
                if (index >= this.SearchDataRsp.vPresenterInfo.Count)
                {
                    break;
                }

                this.vPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[index]);
            }
        }

        /// <summary>
        /// Both keys are set before the request is sent, so the display shows the new keyword even
        /// if the search fails.
        /// </summary>
        public async Task SearchAsync(string key)
        {
            try
            {
                this.sSearchKey = "“" + key + "”";
                this.sSearchKey2 = key;

                var req = new GetResultByKeyWordReq();
                // The request asks for the first page of each kind with a page size of 1000.
                // Paging in this view model is therefore done locally over the single stored
                // response.
                req.tId = CenterUtility.ClientNet.UserId;
                req.iPresentFirstPageNum = 1;
                req.iLiveFirstPageNum = 1;
                req.iTerminalType = 4;
                req.sKeyWord = key;
                req.iPresentPageSize = 1000;
                req.iLivePageSize = 1000;

                // The count is reset before the await. If the response is null or an exception is
                // thrown, the count stays 0 while the old lists remain on screen.
                iSearchCount = 0;

                var rsp = await CenterUtility.ClientNet.ReqDataAsync<GetResultByKeyWordReq, GetResultByKeyWordRsp>(req, "getResultByKeyWord", true, "liveui");
                if (null != rsp)
                {
                    // The history is updated only when a response arrives, and before updateData
                    // rebuilds the lists from the new SearchDataRsp.
                    this.insertRecord(key);
                    this.SearchDataRsp = rsp;
                    updateData();
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
