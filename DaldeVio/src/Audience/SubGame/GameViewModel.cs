/*
 * Loads one category page of live streams and its filters. ReqGamePageDataAsync reads a
 * "classId#name" setting and requests the recommendation list for that class. It splits the
 * response into carousel banners, top-level filter tags and a list of live streams, and the
 * results are applied on the UI thread. The other calls depend on state left by that first load:
 * ReqContext is the paging cursor, CurTagId is the active filter, GameListRsp supplies the tag
 * tree, and iClassId is the class. ReqMGetLiveListByTagIdAsync replaces the list for another tag,
 * IncreaseLiveAsync appends the next page, and ChangeSelectedTag builds the nested tag levels.
 * Every public method catches its own exceptions, so callers never see a failure.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using MelreTia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DaldeVio.Audience.SubGame
{
    /// <summary>
    /// Bindable filter tag. HandleGamePageTags sets TagType to 1 for a tag with no children and to
    /// 2 for a tag that has children; items built by ChangeSelectedTag keep the default 0.
    /// vChildTagInfos holds the next level down, filled only by ChangeSelectedTag.
    /// </summary>
    public class LiveTagItem : ViewModelBase
    {
        private string _tagId = "";
        private string _tagName = "";
        private string _tagShowName = "";
        private string _tagColor = "";
        private int _tagType = 0;
        private ObservableCollection<LiveTagItem> _vChildTagInfos = new ObservableCollection<LiveTagItem>();

        public string TagId 
        {
            get => _tagId;
            set => Set(ref _tagId, value);
        }

        public string TagName
        {
            get => _tagName;
            set => Set(ref _tagName, value);
        }

        public string TagShowName
        {
            get => _tagShowName;
            set => Set(ref _tagShowName, value);
        }

        public string TagColor
        {
            get => _tagColor;
            set => Set(ref _tagColor, value);
        }

        public int TagType
        {
            get => _tagType;
            set => Set(ref _tagType, value);
        }
        public ObservableCollection<LiveTagItem> vChildTagInfos
        {
            get => _vChildTagInfos;
            set => Set(ref _vChildTagInfos, value);
        }

    }


    public class GameViewModel : ViewModelBase
    {
        private string _sClassName = "全部直播";//标题
        private int _iClassId = 0;//classId
        /// <summary>
        /// Last full-page response. ChangeSelectedTag reads its tag list, and IncreaseLiveAsync
        /// refuses to page unless its vItems is non-null.
        /// </summary>
        private ZENTERIX.UserRecListRsp GameListRsp = new ZENTERIX.UserRecListRsp();
        /// <summary>
        /// Values set in this class: 1 when the load returned neither banners nor streams, 2 when
        /// it returned content, and 3 when the request returned null.
        /// </summary>
        private int _viewIndicator = 0;//0:加载数据 
        private ObservableCollection<ZENTERIX.GameLiveInfo> _vGameLive = new ObservableCollection<ZENTERIX.GameLiveInfo>();//主播列表
        private int _curIndex = 0;
        /// <summary>
        /// One entry per banner, each carrying its circular neighbours (see HandleGamePageBanner).
        /// </summary>
        private ObservableCollection<GameBannerItem> _vBanners = new ObservableCollection<GameBannerItem>();
        public int iClassId { get => _iClassId; set => Set(ref _iClassId, value); }
        public string sClassName { get => _sClassName; set => Set(ref _sClassName, value); }

        public int ViewIndicator { get => _viewIndicator; set => Set(ref _viewIndicator, value); }

        public ObservableCollection<ZENTERIX.GameLiveInfo> vGameLive { get => _vGameLive; set => Set(ref _vGameLive, value); }

        public int CurIndex { get => _curIndex; set => Set(ref _curIndex, value); }

        public ObservableCollection<GameBannerItem> vBanners { get => _vBanners; set => Set(ref _vBanners, value); }

        private ObservableCollection<LiveTagItem> _vFirstTags = new ObservableCollection<LiveTagItem>();
        private ObservableCollection<LiveTagItem> _vSecondTags = new ObservableCollection<LiveTagItem>();
        /// <summary>
        /// Tag highlighted in the view; it changes on every selection, even when no list is loaded
        /// for it.
        /// </summary>
        private string _selTagId = "";

        public ObservableCollection<LiveTagItem> vFirstTags { get => _vFirstTags; set => Set(ref _vFirstTags, value); }
        public ObservableCollection<LiveTagItem> vSecondTags { get => _vSecondTags; set => Set(ref _vSecondTags, value); }
        public string SelTagId { get => _selTagId; set => Set(ref _selTagId, value); }
        /// <summary>
        /// Tag whose stream list is currently shown, with empty meaning unfiltered. It is used to
        /// skip a repeated load of the same tag and as the filter when paging.
        /// </summary>
        private string CurTagId = "";
        /// <summary>
        /// Cursor bytes from the latest response, sent back by IncreaseLiveAsync to fetch the
        /// following page. Every fresh load overwrites it.
        /// </summary>
        private List<byte> ReqContext = new List<byte>();
        /// <summary>
        /// 清楚缓存数据
        /// </summary>
        public override void Cleanup()
        {
            // Only the response, the stream list and the indicator are reset. Banners, tags,
            // ReqContext and CurTagId keep their values until the next load replaces them.
            try
            {
                GameListRsp = new ZENTERIX.UserRecListRsp();
                vGameLive.Clear();
                ViewIndicator = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Full page load: the class comes from the settings, and one request returns banners, tags
        /// and the first page of streams together.
        /// </summary>
        public async Task ReqGamePageDataAsync()
        {
            try
            {
                // The old list is emptied at once, before the network round trip, so stale streams
                // are not shown while loading.
                vGameLive?.Clear();
                // The work runs on a pool thread, which is why the results are marshalled back
                // through DispatcherHelper. iClassId, sClassName and ViewIndicator 3 are still
                // assigned from the pool thread.
                await Task.Run(async () =>
                {
                    // Expected format is "id#name", split at the first '#': "5#abc" gives iClassId
                    // 5 and sClassName "abc", and "5#a#b" gives the name "a#b". An empty value or
                    // one with no '#' ends the load silently, leaving ViewIndicator unchanged. A
                    // non-numeric id makes int.Parse throw, and the outer catch swallows it.
                    string ClassIdUp = DaldeVio.Properties.Settings.Default.ClassIdUp;
                    if (ClassIdUp.Length == 0)
                    {
                        return;
                    }
                    int position = ClassIdUp.IndexOf("#");
                    if (position == -1)
                    {
                        return;
                    }
                    iClassId = int.Parse(ClassIdUp.Substring(0, position));
                    sClassName = ClassIdUp.Substring(position + 1);
                    ZENTERIX.UserRecListReq userRecListReq = new ZENTERIX.UserRecListReq();
                    userRecListReq.tId = CenterUtility.ClientNet.UserId;
                    // An empty context asks for the first page.
                    userRecListReq.vContext = new List<byte>();
                    userRecListReq.iContentType = 0;
                    userRecListReq.iGameId = iClassId;
                    userRecListReq.tLocation = new ZENTERIX.LocationPos();
                    // An empty filter tag requests the unfiltered list.
                    userRecListReq.sFilterTagId = "";
                    var rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.UserRecListReq, ZENTERIX.UserRecListRsp>(userRecListReq, "getRecListByGame", true, "mobileui");
                    // On a null response only the indicator changes; banners and tags keep their
                    // previous values.
                    if (rsp == null)
                    {
                        ViewIndicator = 3;
                        return;
                    }
                    // From a pool thread this call queues the update, so the awaited task can
                    // complete before these properties have been assigned.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        GameListRsp = rsp;
                        // The cursor must be stored together with the new list, or
                        // IncreaseLiveAsync would page from an older result.
                        ReqContext = GameListRsp.vContext;
                        vBanners = HandleGamePageBanner(GameListRsp);
                        vFirstTags = HandleGamePageTags(GameListRsp);
                        vGameLive = HandleGamePageLiveList(GameListRsp);
                        Reporter.Instance().NormalReport("PageView/Category list page");
                        // The initial list is treated as belonging to the first top-level tag.
                        // Selecting that tag afterwards is then a no-op in
                        // ReqMGetLiveListByTagIdAsync; with no tags, CurTagId stays empty.
                        CurTagId = "";
                        if (vFirstTags.Count != 0)
                        {
                            SelTagId = vFirstTags[0].TagId;
                            CurTagId = vFirstTags[0].TagId;
                        }
                        // Tags alone do not count as content: the empty state is shown only when
                        // there are no banners and no streams.
                        if (vBanners.Count == 0 && vGameLive.Count == 0)
                        {
                            ViewIndicator = 1;
                        }
                        else
                        {
                            ViewIndicator = 2;
                        }
                    });
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the stream list for one tag, starting from its first page.
        /// </summary>
        public async Task ReqMGetLiveListByTagIdAsync(string TagId)
        {
            try
            {
                // Asking again for the tag already shown sends no request.
                if (CurTagId == TagId)
                {
                    return;
                }
                ZENTERIX.UserRecListReq userRecListReq = new ZENTERIX.UserRecListReq();
                userRecListReq.tId = CenterUtility.ClientNet.UserId;
                userRecListReq.vContext = new List<byte>();
                userRecListReq.iContentType = 0;
                userRecListReq.iGameId = iClassId;
                userRecListReq.tLocation = new ZENTERIX.LocationPos();
                userRecListReq.sFilterTagId = TagId;
                var rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.UserRecListReq, ZENTERIX.UserRecListRsp>(userRecListReq, "getRecListByGame",true, "mobileui");
                // CurTagId is only updated after a successful response, so a failed tag can be
                // retried and the previous list stays visible.
                if (rsp == null)
                {
                    return;
                }
                CurTagId = TagId;
                ReqContext = rsp.vContext;
                // The whole collection is replaced rather than appended to; ViewIndicator is not
                // touched here.
                vGameLive = HandleGamePageLiveList(rsp);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds carousel slots in which each banner is paired with its wrapped neighbours. With 3
        /// banners, slot 0 gets Item1 = banner 2 and Item2 = banner 1, and slot 2 gets Item1 =
        /// banner 1 and Item2 = banner 0. With a single banner, all three items are that same
        /// banner. No banners give an empty collection.
        /// </summary>
        private ObservableCollection<GameBannerItem> HandleGamePageBanner(ZENTERIX.UserRecListRsp rsp)
        {
            ObservableCollection<GameBannerItem> vRet = new ObservableCollection<GameBannerItem>();
            try
            {
                if (rsp == null || rsp.vBanners == null)
                {
                    return vRet;
                }
                for (int i = 0; i < rsp.vBanners.Count; i++)
                {
                    GameBannerItem gameBannerItem = new GameBannerItem();
                    gameBannerItem.Item0 = rsp.vBanners[i];
                    int item1Index = i - 1 >= 0 ? i - 1 : rsp.vBanners.Count - 1;
                    int item2Index = i + 1 < rsp.vBanners.Count ? i + 1 : 0;
                    gameBannerItem.Item1 = rsp.vBanners[item1Index];
                    gameBannerItem.Item2 = rsp.vBanners[item2Index];
                    gameBannerItem.iIndex = i;
                    vRet.Add(gameBannerItem);
                }
            }
            catch (Exception)
            {
            }
            return vRet;
        }

        /// <summary>
        /// Only root tags are kept, meaning those whose sParentTagId is the empty string; a null
        /// parent id excludes the tag. The result keeps response order.
        /// </summary>
        private ObservableCollection<LiveTagItem> HandleGamePageTags(ZENTERIX.UserRecListRsp rsp)
        {
            ObservableCollection<LiveTagItem> vRet = new ObservableCollection<LiveTagItem>();
            try
            {
                if (rsp == null || rsp.vChildFilterTags == null)
                {
                    return vRet;
                }
                foreach (var tag in rsp.vChildFilterTags)
                {
                    if (tag.sParentTagId != null && tag.sParentTagId.Length == 0)
                    {
                        LiveTagItem tagInfo = new LiveTagItem();
                        tagInfo.TagId = tag.sId;
                        tagInfo.TagName = tag.sName;
                        tagInfo.TagShowName = tag.sName;
                        // TagType 2 marks tags that ChangeSelectedTag will expand into a second
                        // level.
                        if (HasChildrenTag(rsp.vChildFilterTags,tag.sId))
                        {
                            tagInfo.TagType = 2;
                        }
                        else
                        {
                            tagInfo.TagType = 1;
                        }
                        vRet.Add(tagInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
            return vRet;
        }

        /// <summary>
        /// Converts response items into stream entries. Only non-null items with iContentType 1 are
        /// kept, so other content types in the response are dropped.
        /// </summary>
        private ObservableCollection<ZENTERIX.GameLiveInfo> HandleGamePageLiveList(ZENTERIX.UserRecListRsp rsp)
        {
            ObservableCollection<ZENTERIX.GameLiveInfo> vRet = new ObservableCollection<ZENTERIX.GameLiveInfo>();
            try
            {
                if (rsp == null || rsp.vItems == null)
                {
                    return vRet;
                }
                for (int i = 0; i < rsp.vItems.Count; i++)//遍历
                {
                    if (rsp.vItems[i] != null && rsp.vItems[i].iContentType == 1)//筛选出主播
                    {
                        ZENTERIX.GameLiveInfo gameLiveInfo = new ZENTERIX.GameLiveInfo();
                        gameLiveInfo.sVideoCaptureUrl = rsp.vItems[i].sCoverUrl;//视频截图
                        gameLiveInfo.sLiveDesc = rsp.vItems[i].sTitle;//描述
                        gameLiveInfo.sAvatarUrl = rsp.vItems[i].sAvatar;//头像
                        gameLiveInfo.sNick = rsp.vItems[i].sNickName;//昵称
                        // The ids come from the query parameters of the item's action string. Each
                        // of channelid, subid and liveuid is converted on its own, so a missing or
                        // non-numeric value leaves only that field at its default.
                        var actionDic = AnalysisActionString(rsp.vItems[i].sAction);//解析动作
                        if (actionDic != null && actionDic.Count != 0)
                        {
                            if (actionDic.ContainsKey("channelid"))
                            {
                                
                                try
                                {
                                    long lChannelId = Convert.ToInt64(actionDic["channelid"]);
                                    gameLiveInfo.lChannelId = lChannelId;
                                }
                                catch (Exception)
                                {
                                }
                            }   
                            if (actionDic.ContainsKey("subid"))
                            {
                                try
                                {
                                    long lSubchannel = Convert.ToInt64(actionDic["subid"]);
                                    gameLiveInfo.lSubchannel = lSubchannel;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (actionDic.ContainsKey("liveuid"))
                            {
                                try
                                {
                                    long lUid = Convert.ToInt64(actionDic["liveuid"]);
                                    gameLiveInfo.lUid = lUid;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        if (rsp.vItems[i].vCornerMarks != null)
                        {
                            foreach (var mark in rsp.vItems[i].vCornerMarks)
                            {
                                // The text of the corner mark at position 4 is stored as the trace
                                // id; if several marks share that position, the last one wins.
                                if (mark.iPos == 4)
                                {
                                    gameLiveInfo.sTraceId = mark.sText;
                                }
                            }
                        }
                        vRet.Add(gameLiveInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
            return vRet;
        }

        /// <summary>
        /// Loads the next page and appends it to the current list, reusing the stored cursor and
        /// the current tag filter.
        /// </summary>
        public async Task IncreaseLiveAsync()
        {
            try
            {
                // Nothing is paged before a successful full load has set GameListRsp.vItems.
                if (vGameLive==null || GameListRsp == null || GameListRsp.vItems == null)
                {
                    return;
                }
                ZENTERIX.UserRecListReq userRecListReq = new ZENTERIX.UserRecListReq();
                userRecListReq.tId = CenterUtility.ClientNet.UserId;
                userRecListReq.vContext = ReqContext;
                userRecListReq.iContentType = 0;
                userRecListReq.iGameId = iClassId;
                userRecListReq.tLocation = new ZENTERIX.LocationPos();
                userRecListReq.sFilterTagId = CurTagId;
                var rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.UserRecListReq, ZENTERIX.UserRecListRsp>(userRecListReq, "getRecListByGame", true, "mobileui");
                if (rsp == null)
                {
                    return;
                }
                // Advancing the cursor means the next call requests the page after this one.
                ReqContext = rsp.vContext;
                var vTmpRet = HandleGamePageLiveList(rsp);
                // Items are appended one at a time without any duplicate check, each raising a
                // collection change.
                foreach (var item in vTmpRet)
                {
                    vGameLive.Add(item);
                }
                return;
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Updates the selection, and for a tag with children builds two levels below it from the
        /// stored response. This method sends no request.
        /// </summary>
        public void ChangeSelectedTag(string TagId,int TagType)
        {
            try
            {
                // Empty ids, or a response without tags, leave both the selection and vSecondTags
                // unchanged.
                if (GameListRsp==null || TagId == null || TagId.Length==0 || GameListRsp.vChildFilterTags == null|| GameListRsp.vChildFilterTags.Count == 0)
                {
                    return;
                }
                SelTagId = TagId;
                // For any TagType other than 2, vSecondTags keeps its previous contents.
                if (TagType != 2)
                {
                    return;
                }
                // Direct children of the selected tag become vSecondTags. Each one then gets its
                // own direct children in vChildTagInfos, and levels below that are not built.
                ObservableCollection<LiveTagItem> tagItems = new ObservableCollection<LiveTagItem>();
                foreach (var child in GameListRsp.vChildFilterTags)
                {
                    if (child.sParentTagId == TagId)
                    {
                        LiveTagItem tagItem = new LiveTagItem();
                        tagItem.TagId = child.sId;
                        tagItem.TagName = child.sName;
                        tagItem.TagShowName = child.sName;
                        tagItems.Add(tagItem);
                    }
                }
                foreach (var parent in tagItems)
                {
                    ObservableCollection<LiveTagItem> parentsTmp = new ObservableCollection<LiveTagItem>();
                    foreach (var child in GameListRsp.vChildFilterTags)
                    {
                        if (child.sParentTagId == parent.TagId)
                        {
                            LiveTagItem tagItem = new LiveTagItem();
                            tagItem.TagId = child.sId;
                            tagItem.TagName = child.sName;
                            tagItem.TagShowName = child.sName;
                            parentsTmp.Add(tagItem);
                        }
                    }
                    parent.vChildTagInfos = parentsTmp;
                }
                vSecondTags = tagItems;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Parses the query part of an action string into key/value pairs:
        /// "x?channelid=1&amp;subid=2" gives channelid = "1" and subid = "2". The string must
        /// contain exactly one '?', or an empty map comes back. Parts without exactly one '=' are
        /// skipped. Values are not URL-decoded and keys are case-sensitive.
        /// </summary>
        private Dictionary<string,string> AnalysisActionString(string sAction)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                if (sAction == null || sAction.Length == 0)
                {
                    return dic;
                }
                if (!sAction.Contains("?"))
                {
                    return dic;
                }
                var s = sAction.Split('?');
                if (s == null || s.Length != 2)
                {
                    return dic;
                }
                string ss = s[1];
                string[] sss = ss.Split('&');
                if (sss == null||sss.Length == 0)
                {
                    return dic;
                }
                foreach (var item in sss)
                {
                    if (!item.Contains("=")) continue;
                    var sSplit = item.Split('=');
                    if (sSplit==null || sSplit.Length != 2)
                    {
                        continue;
                    }
                    // A repeated key makes Add throw; the catch then returns the pairs collected
                    // up to that point.
                    dic.Add(sSplit[0],sSplit[1]);
                }
            }
            catch (Exception)
            {
            }
            return dic;
        }

        /// <summary>
        /// Returns true as soon as any tag names PTagId as its parent. A null or empty id, or an
        /// empty list, gives false.
        /// </summary>
        private bool HasChildrenTag(List<ZENTERIX.FilterTag>Tags,string PTagId)
        {
            try
            {
                if (Tags == null || Tags.Count == 0 || PTagId == null || PTagId.Length == 0)
                  {
                    return false;
                }
                foreach (var child in Tags)
                {
                    if (child.sParentTagId == PTagId)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
