/*
 * Singleton view model that loads the sendable props from the server, filters them for the current
 * channel and presenter, and publishes them as vProps. Live events drive it: a top-mic change
 * calls _initProp, which fetches the list once through GetPropDataAsync on a worker task and
 * filters it. It then assigns vProps on the UI thread and starts UpdatePropertyImageCache. That
 * step downloads each prop's image into a per-user cache file named by the MD5 of its URL, then
 * rebinds vProps so the image converters look the files up again through GetPropImageUri.
 * Construction also upgrades user settings once.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Threading.Tasks;
using System.Net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using MiriTix;
using System.Security.Cryptography;

namespace RenriTro.ViewModel
{  
    public class PropSeverViewModel : ViewModelBase, ZenterixModuleBase.IModuleInterface
    {
        #region ===== 单例，构造

        /// <summary>
        /// Created lazily on the first Instance call. The converters and the view reach the same
        /// object through it, so PropList, ClientNet and PresenterUid are shared by all of them.
        /// </summary>
        public static PropSeverViewModel _instance = null;
        public static PropSeverViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new PropSeverViewModel();
            }
            return _instance;
        }

        private PropSeverViewModel()
        {
            // 升级配置
            UpgradeSettingsIfNecessary();
        }
        #endregion


        #region ====== 属性

        /// <summary>
        /// 获取服务器端返回的道具信息列表
        /// </summary>
        public ZENTERIX.GetPropsListRsp PropList { get; set; }

        /// <summary>
        /// net
        /// </summary>
        public AlbeRen.NetService ClientNet { get; set; }

        /// <summary>
        /// 主播UID
        /// </summary>
        public Int64 PresenterUid { get; set; }
         

        /// <summary>
        /// Starts as an empty collection so bindings never see null. The Set call raises
        /// PropertyChanged only when the reference actually changes, and UpdatePropertyImageCache
        /// relies on that.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ZENTERIX.PropsItem> _vProps = new System.Collections.ObjectModel.ObservableCollection<ZENTERIX.PropsItem>();
        /// <summary>
        /// 界面数据
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ZENTERIX.PropsItem> vProps
        {
            get
            {
                return _vProps;
            }
            set
            {
                Set("vProps", ref _vProps, value);
            }
        }

        /// <summary>
        /// PropCtrl binds its popup to this blank item at construction, and Prop_Click later swaps
        /// in the clicked prop.
        /// </summary>
        private ZENTERIX.PropsItem _defaultItem = new ZENTERIX.PropsItem();
        /// <summary>
        /// 默认发送道具
        /// </summary>
        public ZENTERIX.PropsItem DefaultItem
        {
            get { return _defaultItem; }
            set { Set("DefaultItem", ref _defaultItem, value); }
        }

        #endregion

        #region ====== 模块接口实现

        /// <summary>
        /// 模块接口
        /// </summary>
        /// <param name="net">网络</param>
        public void Initialize(AlbeRen.NetService net)
        {
            // 保存主号信息
            if (net != null)
            {
                // A null net keeps any service stored earlier. While ClientNet is null, _initProp
                // and GetPropDataAsync do nothing.
                ClientNet = net;
            }
        }


        /// <summary>
        /// 通知接口
        /// </summary>
        public void LiveEvent(ZenterixModuleBase.ZenterixLiveEventType EventType, Int64 presenterUid, Int64 TopSid, Int64 SubSid)
        {
            // 保存主播UID
            if (presenterUid >= 0)
            {
                // Negative uids are ignored and the previous presenter is kept. Zero is stored,
                // and Send_Click treats zero as "no presenter".
                PresenterUid = presenterUid;
            }

            // Both top-mic events reload the list, so the presenter filter is applied again with
            // the uid just stored.
            if (EventType == ZenterixModuleBase.ZenterixLiveEventType.EnterTopMicState || EventType == ZenterixModuleBase.ZenterixLiveEventType.CloseTopMicState)
            {
                this._initProp();
            }
            else if (EventType == ZenterixModuleBase.ZenterixLiveEventType.TyrantLogout)
            {
                // Logout empties the shown list but keeps PropList, so the next reload filters the
                // stored server data without a new request.
                vProps.Clear();
            }
        }

        public void SetParentWnd(System.Windows.Window ParentWnd)
        {

        }

        /// <summary>
        /// 初始化道具数据
        /// </summary>
        private void _initProp()
        {
            try
            {
                if (ClientNet == null)
                {
                    return;
                }

                // The fetch and the filter run on a thread-pool task so the caller returns at
                // once. The results reach the UI through the dispatcher below.
                Task.Run(async () => 
                {

                    //获得数据后更新道具选框
                    await GetPropDataAsync();
                    if (PropList == null || PropList.vPropsItemList == null || PropList.vPropsItemList.Count <= 0)
                        return;

                    // A prop is kept only if it is shown (iPropsShowFlag is not 0) and on shelf
                    // (iShelfStatus is 1). A non-empty channel list must contain ClientNet.lTid
                    // cast to int, and a non-empty presenter list must contain PresenterUid; a
                    // null or empty list sets no limit. For example, vPresenterUid [5, 7] with
                    // PresenterUid 9 skips the prop. Filtering into a new collection leaves the
                    // bound one untouched on this worker thread.
                    var vTemp = new ObservableCollection<ZENTERIX.PropsItem>();

                    //获得数据后更新数据源
                    foreach (var prop in PropList.vPropsItemList)
                    {
                        //判断道具显示或购买标志
                        if (prop.iPropsShowFlag == 0 || prop.iShelfStatus != 1)
                            continue;

                        //判断道具频道
                        if (prop.vPropsChannel != null && prop.vPropsChannel.Count > 0 && prop.vPropsChannel.Contains((int)ClientNet.lTid) == false)
                            continue;

                        //判断道具可送的主播UID
                        if (prop.vPresenterUid != null && prop.vPresenterUid.Count > 0 && prop.vPresenterUid.Contains(PresenterUid) == false)
                            continue;

                        vTemp.Add(prop);
                    }


                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // vProps must be assigned before the cache update starts, because
                        // SavePropertyImageToCache downloads the images for whatever vProps holds.
                        vProps = vTemp;

                        //更新道具图片缓存
                        UpdatePropertyImageCache();
                    });

                });
            }
            catch { }
        }

        /// <summary>
        /// 获取道具数据
        /// </summary>
        public async Task GetPropDataAsync()
        {
            // The server is asked only until one non-empty reply has been stored. After that this
            // returns at once, so a reload only refilters the stored data.
            if (PropList != null && PropList.vPropsItemList != null && PropList.vPropsItemList.Count > 0)
                return;

            if (ClientNet == null)
            {
                return;
            }

            var reqParam = new ZENTERIX.GetPropsListReq();
            reqParam.tUserId = ClientNet.UserId;
            // The reply is cast with as, so an unexpected type becomes null. A null or empty reply
            // leaves PropList as it was, which lets the next call try again.
            var retValue = await ClientNet.ReqDataAsync<ZENTERIX.GetPropsListReq, ZENTERIX.GetPropsListRsp>(reqParam, "getPropsList", true, "PropsUIServer") as ZENTERIX.GetPropsListRsp;
            if (retValue != null && retValue.vPropsItemList != null && retValue.vPropsItemList.Count > 0)
            {
                PropList = retValue;
            }
        }

        #endregion

        #region =====图片资源管理

        /// <summary>
        /// 更新道具图片缓存
        /// </summary>
        private void UpdatePropertyImageCache()
        {
            try
            {
                // Downloading runs off the UI thread; rebinding happens afterwards through the
                // dispatcher.
                Task.Run(() =>
                {
                    SavePropertyImageToCache(); //保存道具图片到缓存目录

                    //绑定道具数据
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Setting vProps to an empty collection and then back to the same one
                        // makes two reference changes, each raising PropertyChanged. Item
                        // templates are rebuilt and PropToBmp runs again for ids it has no bitmap
                        // for yet, now finding the downloaded files.
                        var vTemp = vProps;
                        vProps = new ObservableCollection<ZENTERIX.PropsItem>();
                        vProps = vTemp;
                    });
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 保存道具图片到缓存目录
        /// </summary>
        private void SavePropertyImageToCache()
        {
            try
            {
                if (vProps == null || vProps.Count == 0)
                {
                    return;
                }

                foreach (var prop in vProps)
                {
                    if (prop == null || prop.vPropsIdentity == null || prop.vPropsIdentity.Count == 0)
                        continue;

                    // The image address is the first identity entry of each prop. Only addresses
                    // that start with "http" and contain '&' are downloaded. The text after the
                    // last '&' is taken as the file's expected MD5 and the text before it as the
                    // download URL, so "…/p.png&abc" splits into "…/p.png" and "abc".
                    String url = prop.vPropsIdentity[0].sPropsWeb;
                    if (url.StartsWith("http"))
                    {
                        //获取&后面的md5
                        int index = url.LastIndexOf("&");
                        if (index != -1)
                        {
                            string md5 = url.Substring(index + 1);

                            // GetPropImageUri hashes this same trimmed URL, so both sides arrive
                            // at the same cache file name.
                            url = url.Substring(0, index);

                            //下载道具图片
                            if (!DownLoadPropertyImage(url, md5))
                            {
                                //如果失败则重试一次
                                DownLoadPropertyImage(url, md5);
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
        /// 下载道具图片并保存到本地文件夹
        /// </summary>
        /// <param name="url">图片地址</param>
        /// <param name="md5">文件md5</param>
        /// <returns>是否成功</returns>
        private bool DownLoadPropertyImage(string url, string md5)
        {
            try
            {
                //校验url是否合法
                if (url == null || url.Length == 0 || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    return false;
                }

                //获取缓存的目标路径和文件名
                string filepath = GetImageCachePath(url);
                // GetImageCachePath returns an empty string when it can't make the directory or
                // the hash.
                if (filepath.Length == 0)
                {
                    return false;
                }

                //判断文件是否存在
                if (File.Exists(filepath))
                {
                    //如果文件MD5和当前的一致，表示不用更新了
                    if (GetFileMd5(filepath) == md5)
                    {
                        // The comparison is case-sensitive and GetFileMd5 produces lowercase hex.
                        // An up-to-date file is therefore skipped only when the hash from the
                        // server is lowercase too; otherwise it is downloaded again.
                        return true;
                    }
                }

                //读取图片
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                {
                // Only a response that reports a positive length is copied to disk.
                // FileMode.Create truncates any older file at the path before writing.
                if (response.ContentLength > 0)
                {
                    using (Stream responseStream = (Stream)response.GetResponseStream())
                    using (Stream fileStream = new FileStream(filepath, FileMode.Create))
                    {
                    byte[] buffer = new byte[8192];
                    int actualReadLength = responseStream.Read(buffer, 0, buffer.Length);
                    while (actualReadLength > 0)
                    {
                        fileStream.Write(buffer, 0, actualReadLength);
                        actualReadLength = responseStream.Read(buffer, 0, buffer.Length);
                    }
                    responseStream.Close();
                    fileStream.Close();
                    }
                }
                }
                return true;
            }
            catch (Exception)
            {
            }
            // Any network or file exception ends here with false, and SavePropertyImageToCache
            // then makes one more attempt.
            return false;
        }

        /// <summary>
        /// 获取图片缓存硬盘路径
        /// </summary>
        /// <param name="url">图片的url地址</param>
        /// <returns>硬盘链接</returns>
        private string GetImageCachePath(string url)
        {
            try
            {
                //图片缓存地址：
                //%AppData%\ZenterixPc\Cache\RenriTro
                string cachedir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "ZenterixPc", "Cache", "RenriTro");
                if (!Directory.Exists(cachedir))
                {
                    Directory.CreateDirectory(cachedir);
                }

                //文件名是图片URL的md5
                MD5CryptoServiceProvider m = new MD5CryptoServiceProvider();
                // The file name is the 16-byte MD5 of the UTF-8 URL, written as 32 lowercase hex
                // digits with no extension, so the same URL always maps to the same file.
                byte[] s = m.ComputeHash(System.Text.Encoding.UTF8.GetBytes(url));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < s.Length; i++)
                    sb.Append(s[i].ToString("x2"));
                string md5name = sb.ToString();

                //返回图片地址
                return Path.Combine(cachedir, md5name);
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// 获取文件的MD5
        /// </summary>
        /// <param name="FilePath">文件路径</param>
        /// <returns></returns>
        private string GetFileMd5(string FilePath)
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    return "";
                }

                // FileMode.Open needs the file to exist, which is why it is checked above. An I/O
                // error falls to the catch and gives an empty string, which never equals a
                // non-empty hash.
                FileStream fileStream = new FileStream(FilePath, FileMode.Open);
                MD5CryptoServiceProvider m = new MD5CryptoServiceProvider();
                byte[] data = m.ComputeHash(fileStream);
                fileStream.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                    sb.Append(data[i].ToString("x2"));
                return sb.ToString();
            }
            catch (Exception)
            {
            }
            return "";
        }


        /// <summary>
        /// 获取道具图片的URI
        /// </summary>
        public string GetPropImageUri(int propid)
        {
            // Id 0 or a missing list gives an empty path, which fails PropToBmp's File.Exists
            // check.
            if (PropList == null || propid == 0)
                return "";

            // Only the first prop with a matching id is used. If it has no identity or no '&', the
            // loop breaks and the path is empty. Unlike SavePropertyImageToCache it doesn't
            // require an http prefix, but it trims and hashes the URL the same way.
            foreach (ZENTERIX.PropsItem item in PropList.vPropsItemList)
            {
                if (item.iPropsId != propid)
                    continue;

                if (item.vPropsIdentity == null || item.vPropsIdentity.Count <= 0)
                    break;

                String url = item.vPropsIdentity[0].sPropsWeb;

                int index = url.LastIndexOf("&");
                if (index == -1)
                    break;

                url = url.Substring(0, index);

                return GetImageCachePath(url);

            }
            return "";
        }

        /// <summary>
        /// 获取道具名称
        /// </summary>
        public string GetPropName(int PropId)
        {
            try
            {
                // Returns the name of the first prop with a matching id. It returns empty when
                // PropList is missing, the id is 0, or no prop matches.
                if (PropList == null || PropId == 0)
                {
                    return "";
                }

                string Name = "";
                foreach (var prop in PropList.vPropsItemList)
                {
                    if (prop.iPropsId == PropId)
                    {
                        Name = prop.sPropsName;
                        break;
                    }
                }

                return Name;
            }
            catch (Exception)
            {
            }
            return "";
        }
        #endregion


        #region ======升级设置
        /// <summary>
        /// 升级配置
        /// </summary>
        private void UpgradeSettingsIfNecessary()
        {
            try
            {
                // NeedSettingUpgrade defaults to True, so a settings store with no saved value
                // calls Upgrade, which copies values from the application's previous version.
                // Clearing the flag and saving makes this happen once per store.
                if (Properties.Settings.Default.NeedSettingUpgrade == true)
                {
                    Properties.Settings.Default.Upgrade();
                    Properties.Settings.Default.NeedSettingUpgrade = false;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
