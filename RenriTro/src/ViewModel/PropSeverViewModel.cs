/*
 * Keeps the presenter's gift list and the gift pushes for the chat UI, in one process-wide
 * singleton that the host drives through the module interface. Initialize hooks the socket's push
 * event, which decodes gift messages into the two queues the banner controls read. LiveEvent
 * clears those queues on each play start, presenter change or stop, and reloads the list on a
 * start. A reload fetches the list on a worker thread, filters it, and publishes it on the UI
 * thread. It then downloads each item's image and each world-banner package into cache folders
 * under the roaming application data folder. Cache file names are MD5 hashes of the URLs, so
 * GetPropImageUri finds the same file the download wrote.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using ZENTERIX;
using ZenterixModuleBase;
using AlbeRen;
using RenriTro.GiftBanner;
using RenriTro.GiftEffect;
using RenriTro.Properties;
using SevenZipNET;
using Wup.Jce;

namespace RenriTro.ViewModel
{
    public class PropSeverViewModel : GalaSoft.MvvmLight.ViewModelBase, ZenterixModuleBase.IModuleInterface
    {
        /// <summary>
        /// Set on the first Instance() call; nothing in this class clears or replaces it.
        /// </summary>
        public static PropSeverViewModel _instance = null;
        /// <summary>
        /// Filled by ClientNet_EventWSMsgPush from 6501 pushes, emptied by CleanData, and polled by
        /// EffectBanner; created in the constructor.
        /// </summary>
        public GiftEffectViewModel GiftEffectVM = null;

        public static PropSeverViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new PropSeverViewModel();
            }
            return _instance;
        }

        /// <summary>
        /// The last unfiltered list the server returned for this presenter and channel. It is null
        /// while a fetch runs and after an empty or failed reply, and then GetPropName and
        /// GetPropImageUri return empty text.
        /// </summary>
        public ZENTERIX.GetPropsListRsp PropList
        {
            get;
            set;
        }

        public AlbeRen.NetService ClientNet
        {
            get;
            set;
        }

        /// <summary>
        /// Sent with the list request, and used to drop items that are limited to other presenters.
        /// </summary>
        public long PresenterUid
        {
            get;
            set;
        }

        private ObservableCollection<PropsItem> _vProps = new ObservableCollection<PropsItem>();

        /// <summary>
        /// The filtered list bound to the UI. It is replaced as a whole on the UI thread rather
        /// than changed in place, and Set raises the change only when the new reference differs.
        /// </summary>
        public ObservableCollection<PropsItem> vProps
        {
            get
            {
                return _vProps;
            }
            set
            {
                Set<ObservableCollection<PropsItem>>("vProps", ref _vProps, value);
            }
        }

        private PropsItem _defaultItem = new PropsItem();

        public PropsItem DefaultItem
        {
            get { return _defaultItem; }
            set { Set<PropsItem>("DefaultItem", ref _defaultItem, value); }
        }

        /// <summary>
        /// Filled from 6502 pushes; the animations for these banners are the packages that
        /// UnCompressBannerPackage unpacks.
        /// </summary>
        public GiftWorldBannerViewModel GiftBannerVM { get; set; }

        public Window ParentWindow { get; set; }

        /// <summary>
        /// The queues are created here, so they exist before Initialize can deliver any push.
        /// </summary>
        private PropSeverViewModel()
        {
            GiftEffectVM = new GiftEffectViewModel();
            GiftBannerVM = new GiftWorldBannerViewModel();
            UpgradeSettingsIfNecessary();
        }

        public void Initialize(NetService net)
        {
            if (net != null)
            {
                ClientNet = net;
                // Each call with a non-null service adds one more handler, so calling it twice
                // with the same service would queue each push twice.
                ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
            }
        }

        /// <summary>
        /// Decodes a push by its iUri: 6501 goes to GiftEffectVM and 6502 goes to GiftBannerVM. Any
        /// other uri is ignored.
        /// </summary>
        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                long uri = e.iUri;
                if (uri == 6501)
                {
                    try
                    {
                        // sMsg holds the Jce-encoded body. A body that fails to decode is dropped
                        // by the inner catch without logging, and later pushes are still handled.
                        JceInputStream istream = new JceInputStream(e.sMsg.ToArray());
                        ZENTERIX.SendItemSubBroadcastPacket GiftData = new ZENTERIX.SendItemSubBroadcastPacket();
                        GiftData.ReadFrom(istream);
                        if (GiftEffectVM != null)
                        {
                            GiftEffectVM.AddGiftEffectData(GiftData);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (uri == 6502)
                {
                    try
                    {
                        JceInputStream istream = new JceInputStream(e.sMsg.ToArray());
                        ZENTERIX.SendItemNoticeWordBroadcastPacket GiftData = new ZENTERIX.SendItemNoticeWordBroadcastPacket();
                        GiftData.ReadFrom(istream);
                        if (GiftBannerVM != null)
                        {
                            GiftBannerVM.AddGiftWorldBannerData(GiftData);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            // A negative uid keeps the last presenter; zero is stored as is.
            if (presenterUid >= 0L)
            {
                PresenterUid = presenterUid;
            }
            // Old pushes and converter images belong to the previous channel, so they are dropped
            // before the new list loads.
            if (EventType == ZenterixLiveEventType.Play || EventType == ZenterixLiveEventType.PresenterChange)
            {
                CleanData();
                _initProp(TopSid, SubSid, GameId);
            }
            else if (EventType == ZenterixLiveEventType.PlayStop)
            {
                // Empties the bound list in place on the calling thread. PropList stays cached
                // until the next start.
                CleanData();
                vProps.Clear();
            }
        }

        public void SetParentWnd(Window ParentWnd)
        {
            // A null window leaves the previous one in place.
            if (ParentWnd != null)
            {
                ParentWindow = ParentWnd;
            }
        }


        //clean data
        private void CleanData()
        {
            try
            {
                if (GiftEffectVM != null)
                {
                    GiftEffectVM.CleanData();
                }
                if (GiftBannerVM != null)
                {
                    GiftBannerVM.CleanData();
                }
                RenriTro.Converter.PropToBmp.ResetImage();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns at once and does the work on the thread pool. The surrounding try covers only
        /// starting the task, not what runs inside it.
        /// </summary>
        private void _initProp(long TopSid, long SubSid, int GameId)
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }

                Task.Run(async () =>
                {
                    // GetPropDataAsync resets PropList first. An empty or failed reply therefore
                    // leaves PropList null and nothing is published, so the list shown before
                    // stays as it was.
                    await GetPropDataAsync(TopSid, SubSid);

                    if (PropList != null && PropList.vPropsItemList != null && PropList.vPropsItemList.Count > 0)
                    {
                        ObservableCollection<PropsItem> vTemp = new ObservableCollection<PropsItem>();

                        foreach (PropsItem PropItem in PropList.vPropsItemList)
                        {
                            //1.过滤全屏资源道具
                            int PropType = 64;
                            // An item passes when all bits of PropType are set in iTemplateType
                            // and iShelfStatus is 1. PropType is 64, or 1 when GameId is 2168. For
                            // example, iTemplateType 65 passes either way, while 64 passes only
                            // outside game 2168.
                            if (GameId == 2168)
                            {
                                PropType = 1;
                            }
                            if (((PropItem.iTemplateType & PropType) == PropType) && PropItem.iShelfStatus == 1)
                            {
                                //2.过滤道具ChannelId
                                if (PropItem.vPropsChannel != null && PropItem.vPropsChannel.Count > 0)
                                {
                                    // A null or empty channel list means any channel. Otherwise
                                    // lTid, cast to int, must be in the list.
                                    if (!PropItem.vPropsChannel.Contains((int)ClientNet.lTid))
                                    {
                                        continue;
                                    }
                                }

                                //3.过滤道具PresenterUid
                                if (PropItem.vPresenterUid != null && PropItem.vPresenterUid.Count > 0)
                                {
                                    // A null or empty presenter list means any presenter.
                                    // Otherwise the current PresenterUid must be in the list.
                                    if (!PropItem.vPresenterUid.Contains(PresenterUid))
                                    {
                                        continue;
                                    }
                                }

                                //添加道具到vProps
                                PropItem.vPropsNum = new List<int> { 10, 30, 66, 188, 520, 1314 };
                                // Every kept item gets the same six count choices, and sIpadLogo
                                // carries its price text, e.g. "（10Y币/500金豆）". These objects are
                                // the ones held in PropList, so the changes show there too.
                                PropItem.sIpadLogo = GetPropItemPriceText(PropItem);
                                vTemp.Add(PropItem);
                            }
                        }

                        //上主线程更新UI
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            // Publishes on the UI thread. Both cache updates then start their own
                            // worker tasks, so this callback does not wait for any download.
                            vProps = vTemp;
                            //将新增道具资源保存到缓存目录
                            UpdatePropertyImageCache();
                            //将世界飘窗道具资源保存到缓存目录
                            UpdatePropertyWorldBannerImageCache();
                        });
                    }
                });
            }
            catch
            {

            }
        }

        //获取主播道具数据
        public async Task GetPropDataAsync(long TopSid, long SubSid)
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }
                // Cleared before the request, so readers see no list while the fetch runs and
                // after an empty reply.
                PropList = null;
                ZENTERIX.GetPropsListReq req = new ZENTERIX.GetPropsListReq();
                req.tUserId = ClientNet.UserId;
                req.lPresenterUid = PresenterUid;
                req.lSid = TopSid;
                req.lSubSid = SubSid;
                // 65 has both the 64 and the 1 bits set, which covers either mask that _initProp
                // filters on.
                req.iTemplateType = 65;
                var rsp = await ClientNet.ReqDataAsync<ZENTERIX.GetPropsListReq, ZENTERIX.GetPropsListRsp>(req, "getPropsList", true, "PropsUIServer");
                if (rsp != null && rsp.vPropsItemList != null && rsp.vPropsItemList.Count > 0)
                {
                    PropList = rsp;
                }
            }
            catch (Exception)
            {

            }
        }

        //更新本地道具图片缓存
        private void UpdatePropertyImageCache()
        {
            try
            {
                Task.Run(() =>
                {
                    //拷贝图片到cache
                    SavePropertyImageToCache();
                    //更新道具UI列表显示
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        //更新图片触发UI列表显示
                        var ov = vProps;
                        // Set raises a change only for a new reference. Swapping to an empty
                        // collection and back makes the bound list rebuild and look up the newly
                        // cached images.
                        vProps = new ObservableCollection<PropsItem>();
                        vProps = ov;
                    });
                });
            }
            catch (Exception)
            {

            }
        }

        //将道具图片拷贝到本地Cache目录
        private void SavePropertyImageToCache()
        {
            try
            {
                //1.检查数据有效性
                if (vProps == null || vProps.Count == 0)
                {
                    return;
                }

                //2.取出所有道具图片的Url
                foreach (var item in vProps)
                {
                    if (item != null && item.vPropsIdentity != null && item.vPropsIdentity.Count != 0)
                    {
                        string url = item.vPropsIdentity[0].sPropsWeb;
                        // A URL that does not start with "http" or has no "&" is skipped. For
                        // "x&abc", the MD5 is "abc" and the download URL is "x".
                        if (url.StartsWith("http"))
                        {
                            int pos = url.LastIndexOf("&");
                            if (pos != -1)
                            {
                                //前部分做图片的url，后面的做图片md5
                                string md5 = url.Substring(pos + 1);
                                string img_url = url.Substring(0, pos);
                                // A failed download is tried once more, and the second result is
                                // not checked.
                                if (!DownLoadPropertyImage(img_url, md5))
                                {
                                    DownLoadPropertyImage(img_url, md5);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns true when the cached file already matches, when downloaded content passes the
        /// MD5 check, or when the response has no positive Content-Length, in which case nothing is
        /// written. Returns false on a bad URL, an empty cache path or a mismatch. Exceptions are
        /// logged and also give false.
        /// </summary>
        private bool DownLoadPropertyImage(string url, string md5)
        {
            try
            {
                if (url == null || url.Length == 0 || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return false;
                }

                //本地完整路径
                string local_path = GetImageCachePath(url);
                if (local_path.Length == 0)
                {
                    return false;
                }

                //本地文件是否存在，存在的话md5是否一致
                if (File.Exists(local_path))
                {
                    string file_md5 = GetFileMd5(local_path);
                    // Skips the download when the cached file's hash equals md5. The comparison
                    // here is exact, while IsFileMd5Matched ignores case.
                    if (file_md5 == "" || file_md5 == md5)
                    {
                        return true;
                    }
                }

                //尝试下载图片
                using (HttpWebResponse resp = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                {
                if (resp.ContentLength > 0)
                {
                    var rs = resp.GetResponseStream();
                    // FileMode.Create truncates a stale copy that has the same name.
                    using (var stream = new FileStream(local_path, FileMode.Create))
                    {
                    byte[] bytes = new byte[8192];
                    var resZise = rs.Read(bytes, 0, bytes.Length);
                    while (resZise > 0)
                    {
                        stream.Write(bytes, 0, resZise);
                        resZise = rs.Read(bytes, 0, bytes.Length);
                    }
                    rs.Close();
                    stream.Close();
                    }

                    // A mismatching file is deleted by IsFileMd5Matched, so the next attempt
                    // downloads it again.
                    if (!IsFileMd5Matched(local_path, md5))
                    {
                        return false;
                    }
                }
                }

                return true;
            }
            catch (Exception)
            {
                GarteNo.LogUtility.MainLog.Error("download property image exception");
            }

            return false;
        }

        /// <summary>
        /// Builds %AppData%\ZenterixPc\Cache\RenriTro plus a name made of 32 lowercase hex
        /// characters, the MD5 of the UTF-8 URL, with no extension. It creates the folder on first
        /// use and returns empty text on any exception.
        /// </summary>
        private string GetImageCachePath(string url)
        {
            try
            {
                string base_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string cache_dir = Path.Combine(base_dir, "ZenterixPc", "Cache", "RenriTro");
                if (!Directory.Exists(cache_dir))
                {
                    Directory.CreateDirectory(cache_dir);
                }

                MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();
                byte[] hash_data = m5.ComputeHash(Encoding.UTF8.GetBytes(url));
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < hash_data.Length; i++)
                {
                    builder.Append(hash_data[i].ToString("x2"));
                }
                string filename = builder.ToString();

                string ret = Path.Combine(cache_dir, filename);
                return ret;
            }
            catch (Exception)
            {

            }
            return "";
        }

        /// <summary>
        /// Returns the lowercase hex MD5 of the file's content, or empty text when the file is
        /// missing or cannot be read.
        /// </summary>
        private string GetFileMd5(string FilePath)
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return "";
                }

                FileStream stream = new FileStream(FilePath, FileMode.Open);
                MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();
                byte[] hash_data = m5.ComputeHash(stream);
                stream.Close();

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < hash_data.Length; i++)
                {
                    builder.Append(hash_data[i].ToString("x2"));
                }

                return builder.ToString();
            }
            catch (Exception)
            {

            }
            return "";
        }

        //下载后的文件与期望md5不一致时删除该文件
        private bool IsFileMd5Matched(string FilePath, string md5)
        {
            string file_md5 = GetFileMd5(FilePath);
            // Case is ignored, so an expected MD5 in uppercase still matches. An empty file hash
            // or a null md5 counts as a mismatch.
            if (file_md5.Length != 0 && md5 != null && string.Equals(file_md5, md5, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                // A failed delete is swallowed, and the result is still false.
                File.Delete(FilePath);
            }
            catch (Exception)
            {

            }
            return false;
        }

        //根据道具Id返回Cache中的图片路径
        public string GetPropImageUri(int propid)
        {
            // Searches the unfiltered PropList, so ids outside the shown list still resolve.
            if (PropList == null || propid == 0)
            {
                return "";
            }
            //更持相应propid获取图片url
            foreach (var item in PropList.vPropsItemList)
            {
                if (item.iPropsId == propid)
                {
                    if (item.vPropsIdentity != null && item.vPropsIdentity.Count > 0)
                    {
                        // The "&md5" suffix is cut the same way as in SavePropertyImageToCache, so
                        // both build the same cache path.
                        string url = item.vPropsIdentity[0].sPropsWeb;
                        int pos = url.LastIndexOf("&");
                        if (pos != -1)
                        {
                            string img_url = url.Substring(0, pos);
                            //计算本地图片路径
                            return GetImageCachePath(img_url);
                        }
                    }
                    // The first matching id ends the search, even when it has no usable URL.
                    break;
                }
            }
            return "";
        }

        //根据道具Id返回道具名称
        public string GetPropName(int PropId)
        {
            try
            {
                if (PropList == null || PropId == 0)
                {
                    return "";
                }

                // Returns the name of the first matching id, or empty text when no id matches;
                // EffectBanner uses this name in its gift text.
                string name = "";
                //根据PropId获取道具数据
                foreach (var item in PropList.vPropsItemList)
                {
                    if (item.iPropsId == PropId)
                    {
                        name = item.sPropsName;
                        break;
                    }
                }

                return name;
            }
            catch (Exception)
            {

            }
            return "";
        }

        //更新配置文件
        private void UpgradeSettingsIfNecessary()
        {
            try
            {
                // The flag starts true in a new user settings file. The values of the previous
                // version are pulled in once, then the flag is cleared and saved.
                if (Settings.Default.NeedSettingUpgrade)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.NeedSettingUpgrade = false;
                    Settings.Default.Save();
                }
            }
            catch (Exception)
            {

            }
        }

        //获取道具价格字串
        private string GetPropItemPriceText(PropsItem item)
        {
            try
            {
                if (item == null)
                {
                    return "";
                }
                bool show = false;
                // iPropsYb is counted in hundredths, so 150 shows as "1.5Y币". With 150 and 500
                // green beans the result is "（1.5Y币/500金豆）". An item with no positive price gives
                // "（）".
                string ret_text = "（";
                //y币数量
                if (item.iPropsYb > 0)
                {
                    ret_text += string.Format("{0}Y币", item.iPropsYb * 0.01);
                    show = true;
                }
                //金豆数量
                if (item.iPropsGreenBean > 0)
                {
                    // show only records whether a part was written before, so "/" goes between
                    // parts and never leads.
                    if (show)
                    {
                        ret_text += "/";
                        show = false;
                    }
                    ret_text += string.Format("{0}金豆", item.iPropsGreenBean);
                    show = true;
                }
                //银豆数量
                if (item.iPropsWhiteBean > 0)
                {
                    if (show)
                    {
                        ret_text += "/";
                        show = false;
                    }
                    ret_text += string.Format("{0}银豆", item.iPropsWhiteBean);
                    show = true;
                }

                ret_text += "）";
                return ret_text;

            }
            catch (Exception)
            {

            }
            return "";
        }

        private void UpdatePropertyWorldBannerImageCache()
        {
            try
            {
                // Fire and forget: unlike the image cache, nothing refreshes the UI afterwards.
                Task.Run(() =>
                {
                    //拷贝图片到cache
                    SavePropertyWorldBannerImageToCache();
                });
            }
            catch (Exception)
            {

            }
        }

        private void SavePropertyWorldBannerImageToCache()
        {
            try
            {
                //1.检查数据有效性
                if (PropList == null || PropList.vPropsItemList == null || PropList.vPropsItemList.Count <= 0)
                {
                    return;
                }

                //2.取出所有道具的世界飘窗资源
                foreach (var item in PropList.vPropsItemList)
                {
                    if (item != null && item.vPropsIdentity != null && item.vPropsIdentity.Count != 0)
                    {
                        // sPcBannerResource uses the same "url&md5" form as sPropsWeb.
                        string url = item.vPropsIdentity[0].sPcBannerResource;
                        if (url.StartsWith("http"))
                        {
                            int pos = url.LastIndexOf("&");
                            if (pos != -1)
                            {
                                //前部分做图片的url，后面的做图片md5
                                string md5 = url.Substring(pos + 1);
                                string banner_url = url.Substring(0, pos);

                                //飘窗动画压缩包本地文件存放路径
                                string local_file = GetBannerPackageCachePath(banner_url);
                                if (local_file.Length == 0)
                                {
                                    continue;
                                }

                                //下载飘窗动画压缩包
                                bool download_ok = DownLoadPropertyWorldBannerPackage(banner_url, md5, local_file);
                                if (!download_ok)
                                {
                                    // Tried once more; an item whose package fails both times is
                                    // skipped and not unpacked.
                                    download_ok = DownLoadPropertyWorldBannerPackage(banner_url, md5, local_file);
                                }
                                if (!download_ok)
                                {
                                    continue;
                                }

                                //解压包文件
                                UnCompressBannerPackage(item.iPropsId, local_file);
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                GarteNo.LogUtility.MainLog.Error("save property world banner image to cache exception");
            }
        }

        /// <summary>
        /// Follows the same rules as DownLoadPropertyImage, but writes to the path it is given and
        /// does not log exceptions.
        /// </summary>
        private bool DownLoadPropertyWorldBannerPackage(string url, string md5, string local)
        {
            try
            {
                //1.判断下载文件的url和存放的路径是否有效
                if (url == null || url.Length == 0 || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return false;
                }
                if (local == null || local.Length == 0)
                {
                    return false;
                }

                //2.判断本地文件是否存在，存在的话md5是否一致
                if (File.Exists(local))
                {
                    string file_md5 = GetFileMd5(local);
                    if (file_md5 == "" || file_md5 == md5)
                    {
                        return true;
                    }
                }

                //尝试下载图片
                using (HttpWebResponse resp = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                {
                if (resp.ContentLength > 0)
                {
                    var rs = resp.GetResponseStream();
                    using (var stream = new FileStream(local, FileMode.Create))
                    {
                    byte[] bytes = new byte[8192];
                    var resZise = rs.Read(bytes, 0, bytes.Length);
                    while (resZise > 0)
                    {
                        stream.Write(bytes, 0, resZise);
                        resZise = rs.Read(bytes, 0, bytes.Length);
                    }
                    rs.Close();
                    stream.Close();
                    }

                    if (!IsFileMd5Matched(local, md5))
                    {
                        return false;
                    }
                }
                }

                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Checks the URL itself, unlike GetImageCachePath. The name is the same MD5 of the URL,
        /// but the folder is RenriTroBanner, where the extracted folders also live.
        /// </summary>
        private string GetBannerPackageCachePath(string url)
        {
            try
            {
                //检查URL
                if (url == null || url.Length == 0 || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return "";
                }

                string base_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string cache_dir = Path.Combine(base_dir, "ZenterixPc", "Cache", "RenriTroBanner");
                if (!Directory.Exists(cache_dir))
                {
                    Directory.CreateDirectory(cache_dir);
                }

                MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();
                byte[] hash_data = m5.ComputeHash(Encoding.UTF8.GetBytes(url));
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < hash_data.Length; i++)
                {
                    builder.Append(hash_data[i].ToString("x2"));
                }
                string filename = builder.ToString();

                string ret = Path.Combine(cache_dir, filename);
                return ret;
            }
            catch (Exception)
            {

            }
            return "";
        }

        private bool UnCompressBannerPackage(int PropId, string LocalPackage)
        {
            try
            {
                //1.检查PropId是否有效
                if (PropId <= 0)
                {
                    // Zero and negative ids are rejected before any folder is touched.
                    return false;
                }

                //2.检查本地压缩包路径是否有效
                if (LocalPackage == null || LocalPackage.Length == 0)
                {
                    return false;

                }

                if (!File.Exists(LocalPackage))
                {
                    return false;
                }

                //3.根据PropId创建解压目录
                //3.1对PropId的ASCII码做md5值，目录位于APPDATA/ZenterixPc/Cache/RenriTroBanner
                MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();
                // The folder name is the MD5 of the id's decimal text, e.g. PropId 20 hashes "20".
                // Only the id is needed to find a prop's animation.
                byte[] hash_data = m5.ComputeHash(Encoding.UTF8.GetBytes(PropId.ToString()));
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < hash_data.Length; i++)
                {
                    builder.Append(hash_data[i].ToString("x2"));
                }
                string dir_name = builder.ToString();
                string base_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                //得到道具解压目录
                string target_dir = Path.Combine(base_dir, "ZenterixPc", "Cache", "RenriTroBanner", dir_name);
                // Deleting first keeps files from an older package out of the new folder.
                if (Directory.Exists(target_dir))
                {
                    //如果已经存在此目录，则先删除此目录
                    Directory.Delete(target_dir, true);
                }

                //4.使用SevenZip解压
                SevenZipExtractor es = new SevenZipExtractor(LocalPackage);
                es.ExtractAll(target_dir, false, true);

                return true;
            }
            catch (Exception)
            {
                GarteNo.LogUtility.MainLog.Error("uncompress banner package exception");
            }

            return false;
        }
    }
}
