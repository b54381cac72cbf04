/*
 * Serves a game-category page: it fetches every category with its games from the server, keeps the
 * full list in vCategory and shows one selected category in vCategoryTag, 24 games at a time.
 * GetAllCategory runs the request on a pool thread and then, on the UI thread, publishes the
 * categories, picks the first as the selection and calls ClassCateChange, which resets the shown
 * list and calls IncreaseClassItems for the first page. Later IncreaseClassItems calls append
 * further pages by matching the shown category back to vCategory by name. The favourites methods
 * edit the shared vUsedClass collection owned by MainViewModel.
 */
using DaldeVio.LocalProtocol;
using DaldeVio.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubClass
{
    public class ClassViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        static ClassViewModel _instance;

        #region conc
        public ClassViewModel()
        {

        }

        /// <summary>
        /// Lazily creates one shared instance on first call; there is no locking, so it should be
        /// called from one thread.
        /// </summary>
        public static ClassViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new ClassViewModel();
            }
            return _instance;
        }
        #endregion
        public MainViewModel MainVM { get { return MainViewModel.Instance(); } }

        /// <summary>
        /// Full server data per category; vCategoryTag only holds a growing copy of one entry from
        /// here.
        /// </summary>
        ObservableCollection<CategoryTag> _vCategory = null;

        bool _bOperation = true;
        public bool bOperation
        {
            get
            {
                return _bOperation;
            }
            set
            {
                // MvvmLight Set stores the value and raises PropertyChanged only when it differs.
                Set("bOperation", ref _bOperation, value);
            }
        }

        public ObservableCollection<CategoryTag> vCategory
        {
            get
            {
                return _vCategory;
            }
            set
            {
                Set("vCategory", ref _vCategory, value);
            }
        }

        ObservableCollection<string> _vClassMark = new ObservableCollection<string>();
        /// <summary>
        /// The category names the page offers as filters.
        /// </summary>
        public ObservableCollection<string> vClassMark
        {
            get { return _vClassMark; }
            set { Set("vClassMark", ref _vClassMark, value); }
        }

        ObservableCollection<CategoryTag> _vCategoryTag = new ObservableCollection<CategoryTag>();
        /// <summary>
        /// What the page shows: the selected category with the games paged in so far.
        /// </summary>
        public ObservableCollection<CategoryTag> vCategoryTag
        {
            get { return _vCategoryTag; }
            set { Set("vCategoryTag", ref _vCategoryTag, value); }
        }

        const int iPageSize = 24;

        string _sSelectedMark = "";
        public string sSelectedMark
        {
            get
            {
                return _sSelectedMark;
            }
            set
            {
                Set("sSelectedMark", ref _sSelectedMark, value);
            }
        }

        #region 常用分类
        /// <summary>
        /// Returns an empty string on success, otherwise a message to show the user. At most 10
        /// favourites (MainViewModel reloads no more), unique by game id.
        /// </summary>
        public string AddUsedList(int gameId, string gameName)
        {
            // Checked before the duplicate test, so a full list reports the limit even for a game
            // already present.
            if (MainVM.vUsedClass.Count >= 10)
            {
                return "最多添加10个常用分类，请将不常用的移除后再添加。";
            }
            foreach (var item in MainVM.vUsedClass)
            {
                if (item.iGameId == gameId)
                {
                    return "不能添加相同的游戏分类。";
                }
            }
            // Inserted at index 0 so the newest favourite comes first; the third argument is the
            // full type name of GamePage.
            MainVM.vUsedClass.Insert(0, new LocalGameItem(gameId, gameName, typeof(SubGame.GamePage).ToString()));

            return "";
        }

        public void DelUsedList(int gameId)
        {
            foreach (var item in MainVM.vUsedClass)
            {
                if (item.iGameId == gameId)
                {
                  
                    // Returning right after Remove is required: continuing the foreach over a
                    // modified ObservableCollection would throw. Only the first matching entry is
                    // removed.
                    MainVM.vUsedClass.Remove(item);
                    return ;
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the category named by sSelectedMark, from its first page of games.
        /// </summary>
        public void ClassCateChange()
        {
            CategoryTag cate = vCategory?.FirstOrDefault(c => c.CategoryName == sSelectedMark);
            if (cate == null)
                return;
            // A fresh collection with an empty game list replaces the old one, so paging restarts
            // at zero instead of appending to the previous category's games.
            vCategoryTag = new ObservableCollection<CategoryTag>
            {
                new CategoryTag { CategoryName = cate.CategoryName, vGameFixInfo = new ObservableCollection<ZENTERIX.GameFixInfo>() }
            };
            IncreaseClassItems();
        }

        /// <summary>
        /// Adds the next page of the shown category's games.
        /// </summary>
        public void IncreaseClassItems()
        {
            // Without a shown category or a loaded category of the same name this returns and adds
            // nothing.
            CategoryTag shown = vCategoryTag?.FirstOrDefault();
            CategoryTag cate = vCategory?.FirstOrDefault(c => c.CategoryName == shown?.CategoryName);
            if (cate == null)
                return;
            // The count already shown is the offset: with 50 games, calls add items 1–24, then
            // 25–48, then 49–50, and later calls add nothing.
            foreach (var game in cate.vGameFixInfo.Skip(shown.vGameFixInfo.Count).Take(iPageSize).ToList())
                shown.vGameFixInfo.Add(game);
        }

        public async Task GetAllCategory()
        {
            try
            {
                ObservableCollection<CategoryTag> vCate = null;
                string sSelect = "";
                // The request runs off the calling thread; vCate and sSelect are filled inside and
                // read only after the await completes.
                await Task.Run(async () =>
                   {
                       ZENTERIX.GetAllCategoryGameReq req = new ZENTERIX.GetAllCategoryGameReq();
                       req.tId = CenterUtility.ClientNet.UserId;
                       var rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetAllCategoryGameReq, ZENTERIX.GetAllCategoryGameRsp>(req, "getAllCategoryGame", true, "liveui");

                       if (rsp != null)
                       {
                           vCate = new ObservableCollection<CategoryTag>();

                           foreach (var item in rsp.vCategoryInfo)
                           {
                               CategoryTag cate = new CategoryTag();

                               cate.CategoryName = item.sCategoryName;


                               // Only the first category in server order becomes the initial
                               // selection.
                               if (sSelect.Length <= 0)
                               {
                                   sSelect = item.sCategoryName;
                               }

                               cate.vGameFixInfo = new ObservableCollection<ZENTERIX.GameFixInfo>();
                               foreach (var item2 in item.vCategoryGameList)
                               {

                                   // Games whose id is missing from the server's info map are left
                                   // out of the category.
                                   if (rsp.tAllGameMd5Info.tMapGameFixInfo.mGameFixInfo.ContainsKey(item2.iGameId))
                                   {
                                       ZENTERIX.GameFixInfo data = rsp.tAllGameMd5Info.tMapGameFixInfo.mGameFixInfo[item2.iGameId];
                                       cate.vGameFixInfo.Add(data);
                                   }

                               }
                               vCate.Add(cate);
                           }

                       }
                   });

                // A null response leaves every property unchanged.
                if (vCate != null)
                {
                    // Runs at once when already on the UI thread, otherwise queued to it;
                    // vCategory must be assigned before ClassCateChange, which looks the selection
                    // up there.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                     {
                         vCategory = vCate;
                         sSelectedMark = sSelect;
                         vClassMark = new ObservableCollection<string>(vCate.Select(c => c.CategoryName));
                         ClassCateChange();
                     });
                }
            }
            catch
            {

            }
        }

    }
}
