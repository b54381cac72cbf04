/*
 * Holds search state shared by the search box and the results page through a lazily created
 * singleton. SearchAsync requests results for a keyword, asking for up to 1000 presenters and 1000
 * live channels. On a non-null response it records the keyword in a history kept in application
 * settings as base64-encoded Jce bytes, stores the response, and lets updateData split it into
 * summary lists and paged lists. The increase methods then extend the paged lists from that stored
 * response without another request.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using DaldeVio.LocalProtocol;
using ZenterixModuleBase;
using TelriTia;
using ZENTERIX;
using Wup.Jce;
using System.Collections.ObjectModel;

namespace DaldeVio.Audience.SubSearch
{
    internal class Visiblity
    {
    }
	public class SearchViewModel : ViewModelBase
	{
		/// <summary>
		/// Summary lists hold up to 15 presenters and 6 channels; the paged lists start with 30
		/// presenters and 24 channels and grow by 15 and 12 per call. The loops below use the same
		/// numbers as literals.
		/// </summary>
		private const int _iMaxPresentPageSize = 15;
		private const int _iMaxLivePageSize = 6;
		private const int _iMaxPresenter = 30;
		private const int _iIncreasePresenter = 15;
		private const int _iMaxLive = 24;
		private const int _iIncreaseLive = 12;
		/// <summary>
		/// Created on the first Instance() call; the constructor is public, so other instances can
		/// still be made separately.
		/// </summary>
		private static SearchViewModel _instance;
		private string _sSearchKey;
		private int _iSearchCount = 0;
		private int _iLiveCount = 0;
		private int _iPresenterCount = 0;
		/// <summary>
		/// Search history; initRecord replaces this default with the record decoded from settings.
		/// </summary>
		private LocalSearchRecord _searchRecord = new LocalSearchRecord();
		/// <summary>
		/// Last non-null response, kept as the source the increase methods page through.
		/// </summary>
		private GetResultByKeyWordRsp _searchDataRsp = null;
		private int _iSelectIndex = 0;
		private ObservableCollection<SSGameInfo> _vGameInfo = new ObservableCollection<SSGameInfo>();
		private Visibility _GameInfoVisible = Visibility.Collapsed;
		private ObservableCollection<SSPresenterInfo> _vSummaryPresenterInfo = new ObservableCollection<SSPresenterInfo>();
		private Visibility _SummaryPresenterVisible = Visibility.Collapsed;
		private ObservableCollection<LiveChannelInfo> _vSummarySubChannelInfo = new ObservableCollection<LiveChannelInfo>();
		private Visibility _SummarySubChannelVisible = Visibility.Collapsed;
		private ObservableCollection<SSPresenterInfo> _vPresenterInfo = new ObservableCollection<SSPresenterInfo>();
		private ObservableCollection<LiveChannelInfo> _vSubChannelInfo = new ObservableCollection<LiveChannelInfo>();

		public static SearchViewModel Instance()
		{
			if (SearchViewModel._instance == null)
			{
				SearchViewModel._instance = new SearchViewModel();
			}
			return SearchViewModel._instance;
		}

		public SearchViewModel()
		{
			this.initRecord();
		}

		/// <summary>
		/// SearchAsync stores the keyword wrapped in curly quotes, for display.
		/// </summary>
		public string sSearchKey
		{
			get
			{
				return this._sSearchKey;
			}
			set
			{
				base.Set<string>("sSearchKey", ref this._sSearchKey, value, false);
			}
		}

		/// <summary>
		/// Reset to 0 when a search starts, then set to the live total plus the presenter total
		/// from the response.
		/// </summary>
		public int iSearchCount
		{
			get
			{
				return this._iSearchCount;
			}
			set
			{
				base.Set<int>("iSearchCount", ref this._iSearchCount, value, false);
			}
		}

		public int iLiveCount
		{
			get
			{
				return this._iLiveCount;
			}
			set
			{
				base.Set<int>("iLiveCount", ref this._iLiveCount, value, false);
			}
		}

		public int iPresenterCount
		{
			get
			{
				return this._iPresenterCount;
			}
			set
			{
				base.Set<int>("iPresenterCount", ref this._iPresenterCount, value, false);
			}
		}

		public LocalSearchRecord SearchRecord
		{
			get
			{
				return this._searchRecord;
			}
			set
			{
				base.Set<LocalSearchRecord>("SearchRecord", ref this._searchRecord, value, false);
			}
		}

		public GetResultByKeyWordRsp SearchDataRsp
		{
			get
			{
				return this._searchDataRsp;
			}
			set
			{
				base.Set<GetResultByKeyWordRsp>("SearchDataRsp", ref this._searchDataRsp, value, false);
			}
		}

		/// <summary>
		/// Reset to 0 by the SearchPage finalizer.
		/// </summary>
		public int iSelectIndex
		{
			get
			{
				return this._iSelectIndex;
			}
			set
			{
				base.Set<int>("iSelectIndex", ref this._iSelectIndex, value, false);
			}
		}

		public ObservableCollection<SSGameInfo> vGameInfo
		{
			get
			{
				return this._vGameInfo;
			}
			set
			{
				base.Set<ObservableCollection<SSGameInfo>>("vGameInfo", ref this._vGameInfo, value, false);
			}
		}

		public Visibility GameInfoVisible
		{
			get
			{
				return this._GameInfoVisible;
			}
			set
			{
				base.Set<Visibility>("GameInfoVisible", ref this._GameInfoVisible, value, false);
			}
		}

		public ObservableCollection<SSPresenterInfo> vSummaryPresenterInfo
		{
			get
			{
				return this._vSummaryPresenterInfo;
			}
			set
			{
				base.Set<ObservableCollection<SSPresenterInfo>>("vSummaryPresenterInfo", ref this._vSummaryPresenterInfo, value, false);
			}
		}

		public Visibility SummaryPresenterVisible
		{
			get
			{
				return this._SummaryPresenterVisible;
			}
			set
			{
				base.Set<Visibility>("SummaryPresenterVisible", ref this._SummaryPresenterVisible, value, false);
			}
		}

		public ObservableCollection<LiveChannelInfo> vSummarySubChannelInfo
		{
			get
			{
				return this._vSummarySubChannelInfo;
			}
			set
			{
				base.Set<ObservableCollection<LiveChannelInfo>>("vSummarySubChannelInfo", ref this._vSummarySubChannelInfo, value, false);
			}
		}

		public Visibility SummarySubChannelVisible
		{
			get
			{
				return this._SummarySubChannelVisible;
			}
			set
			{
				base.Set<Visibility>("SummarySubChannelVisible", ref this._SummarySubChannelVisible, value, false);
			}
		}

		public ObservableCollection<SSPresenterInfo> vPresenterInfo
		{
			get
			{
				return this._vPresenterInfo;
			}
			set
			{
				base.Set<ObservableCollection<SSPresenterInfo>>("vPresenterInfo", ref this._vPresenterInfo, value, false);
			}
		}

		public ObservableCollection<LiveChannelInfo> vSubChannelInfo
		{
			get
			{
				return this._vSubChannelInfo;
			}
			set
			{
				base.Set<ObservableCollection<LiveChannelInfo>>("VSubChannelInfo", ref this._vSubChannelInfo, value, false);
			}
		}

		/// <summary>
		/// Makes sure a record and list exist, then decodes the stored history if the setting is
		/// non-empty. Any failure, such as bad base64 or Jce data, clears the setting and saves it,
		/// so the next start begins with an empty history.
		/// </summary>
		private void initRecord()
		{
			try
			{
				if (this.SearchRecord == null)
				{
					this.SearchRecord = new LocalSearchRecord();
				}
				if (this.SearchRecord.vSearch == null)
				{
					this.SearchRecord.vSearch = new ObservableCollection<string>();
				}
				string searchRecord = Properties.Settings.Default.SearchRecord;
				if (searchRecord.Length > 0)
				{
					JceInputStream jis = new JceInputStream(Convert.FromBase64String(searchRecord));
					LocalSearchRecord record = new LocalSearchRecord();
					record.ReadFrom(jis);
					this.SearchRecord = record;
					// Walking backwards lets RemoveAt drop empty entries without shifting indexes
					// not yet visited.
					for (int i = this.SearchRecord.vSearch.Count - 1; i >= 0; i--)
					{
						if (this.SearchRecord.vSearch[i].Length <= 0)
						{
							this.SearchRecord.vSearch.RemoveAt(i);
						}
					}
				}
			}
			catch
			{
				Properties.Settings.Default.SearchRecord = "";
				Properties.Settings.Default.Save();
			}
		}

		/// <summary>
		/// A keyword already present moves to the front. A new keyword goes in front after the last
		/// entry is dropped when there are more than 6, so the list stays at 7 at most: with 7
		/// entries, one is removed and the new one makes 7 again. Empty keywords are ignored.
		/// </summary>
		private void insertRecord(string keyword)
		{
			try
			{
				if (keyword.Length > 0)
				{
					if (this.SearchRecord == null)
					{
						this.SearchRecord = new LocalSearchRecord();
					}
					if (this.SearchRecord.vSearch == null)
					{
						this.SearchRecord.vSearch = new ObservableCollection<string>();
					}
					if (this.SearchRecord.vSearch.Contains(keyword))
					{
						this.SearchRecord.vSearch.Remove(keyword);
					}
					else
					{
						if (this.SearchRecord.vSearch.Count > 6)
						{
							this.SearchRecord.vSearch.RemoveAt(this.SearchRecord.vSearch.Count - 1);
						}
					}
					this.SearchRecord.vSearch.Insert(0, keyword);
					Wup.Jce.JceOutputStream jos = new Wup.Jce.JceOutputStream();
					this.SearchRecord.WriteTo(jos);
					string BingString = Convert.ToBase64String(jos.toByteArray());
					// The setting is only assigned in memory here; it reaches disk only when
					// Settings.Default.Save() is called.
					Properties.Settings.Default.SearchRecord = BingString;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Removes the keyword only if present and re-encodes the history the same way insertRecord
		/// does; a missing list throws and the exception is swallowed.
		/// </summary>
		public void DeleteRecord(string keyword)
		{
			try
			{
				if (this.SearchRecord.vSearch.Contains(keyword))
				{
					this.SearchRecord.vSearch.Remove(keyword);
					Wup.Jce.JceOutputStream jos = new Wup.Jce.JceOutputStream();
					this.SearchRecord.WriteTo(jos);
					string BingString = Convert.ToBase64String(jos.toByteArray());
					Properties.Settings.Default.SearchRecord = BingString;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Clears every list and collapses every section before refilling, so a null response
		/// leaves them all empty. A section becomes visible only if at least one item was added.
		/// Example: 20 presenters and 3 channels give summaries of 15 and 3 and paged lists of 20
		/// and 3.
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
			if (this.SearchDataRsp != null)
			{
				// Counts come from the server totals, not from the number of items received.
				this.iSearchCount = this.SearchDataRsp.iLiveTotalNum + this.SearchDataRsp.iPresentTotalNum;
				this.iPresenterCount = this.SearchDataRsp.iPresentTotalNum;
				this.iLiveCount = this.SearchDataRsp.iLiveTotalNum;
				foreach (SSGameInfo item in this.SearchDataRsp.vGameInfo)
				{
					this.vGameInfo.Add(item);
					this.GameInfoVisible = Visibility.Visible;
				}
				for (int i = 0; i < 15; i++)
				{
					if (i >= this.SearchDataRsp.vPresenterInfo.Count)
					{
						break;
					}
					this.vSummaryPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[i]);
					this.SummaryPresenterVisible = Visibility.Visible;
				}
				for (int j = 0; j < 6; j++)
				{
					if (j >= this.SearchDataRsp.vSubChannelInfo.Count)
					{
						break;
					}
					this.vSummarySubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[j]);
					this.SummarySubChannelVisible = Visibility.Visible;
				}
				for (int k = 0; k < 30; k++)
				{
					if (k >= this.SearchDataRsp.vPresenterInfo.Count)
					{
						break;
					}
					this.vPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[k]);
				}
				for (int l = 0; l < 24; l++)
				{
					if (l >= this.SearchDataRsp.vSubChannelInfo.Count)
					{
						break;
					}
					this.vSubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[l]);
				}
			}
		}

		/// <summary>
		/// Continues from the current list length. Example: 24 shown and 30 available adds indices
		/// 24 to 29; the next call adds nothing.
		/// </summary>
		public void increaseLiveData()
		{
			if (this.SearchDataRsp != null)
			{
				int start = this.vSubChannelInfo.Count;
				for (int i = start; i < start + 12; i++)
				{
					if (i >= this.SearchDataRsp.vSubChannelInfo.Count)
					{
						break;
					}
					this.vSubChannelInfo.Add(this.SearchDataRsp.vSubChannelInfo[i]);
				}
			}
		}

		/// <summary>
		/// Example: with 30 shown and 50 available, one call adds indices 30 to 44, and the next
		/// adds 45 to 49.
		/// </summary>
		public void increasePresenterData()
		{
			if (this.SearchDataRsp != null)
			{
				int start = this.vPresenterInfo.Count;
				for (int i = start; i < start + 15; i++)
				{
					if (i >= this.SearchDataRsp.vPresenterInfo.Count)
					{
						break;
					}
					this.vPresenterInfo.Add(this.SearchDataRsp.vPresenterInfo[i]);
				}
			}
		}

		/// <summary>
		/// Exceptions are swallowed. A null response changes neither the history nor the lists, and
		/// the lists keep the previous search's items.
		/// </summary>
		public async Task SearchAsync(string key)
		{
			try
			{
				this.sSearchKey = "“" + key + "”";
				GetResultByKeyWordReq req = new GetResultByKeyWordReq();
				req.tId = CenterUtility.ClientNet.UserId;
				req.iPresentFirstPageNum = 1;
				req.iLiveFirstPageNum = 1;
				req.iTerminalType = 4;
				req.sKeyWord = key;
				req.iPresentPageSize = 1000;
				req.iLivePageSize = 1000;
				// Set before the await, so the count reads 0 while the request is pending and
				// stays 0 if it returns null or throws.
				this.iSearchCount = 0;
				GetResultByKeyWordRsp rsp = await CenterUtility.ClientNet.ReqDataAsync<GetResultByKeyWordReq, GetResultByKeyWordRsp>(req, "getResultByKeyWord", true, "liveui");
				GetResultByKeyWordRsp result = rsp;
				if (result != null)
				{
					// History is updated only after the server answers, so keywords whose search
					// fails are not recorded.
					this.insertRecord(key);
					this.SearchDataRsp = result;
					this.updateData();
				}
			}
			catch
			{
			}
		}
	}
}
