/*
 * Works out which engine directory under the roaming application-data folder "ZenterixLaunch" to
 * launch, and returns its full path or an empty string. CheckPresenterEngineVersionAsync drives
 * the whole flow. An "-engine" command-line argument wins outright. Otherwise a remote config
 * decides whether the uid is on a gray list with a pinned version, and if not, an update query
 * decides whether a newer version is needed. A missing version is downloaded over HTTP as a 7z
 * archive, extracted into a directory named after the version, and the archive is deleted. Each
 * stage is pushed to the PresenterUpdateViewMode singleton, and the helpers catch their own
 * exceptions and return "" or false so the caller can fall back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GarteNo;
using ZENTERIX;
using ElvoNia.LocalProtocol;
using ElvoNia.PresenterView;
using Wup;
using Wup.Jce;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.InteropServices;
using SevenZipNET;

namespace ElvoNia
{
    /// <summary>
    /// Shared through Instance(), which creates it lazily on first call; also holds the gray-list
    /// config that ReadDynamicVersionConfigFile last accepted.
    /// </summary>
    public class DravaTorUpdateServer
    {
        #region 

        /// <summary>
        /// Servant and function names passed to WupHelper for the update query;
        /// reqReportUpdateResultAsync reuses servantName when it reports results.
        /// </summary>
        private readonly string servantName = "mobileui";
        private readonly string getUpdateInfoFuncName = "getMobileUpdateInfo";

        #endregion

        #region 

        public static DravaTorUpdateServer Instance()
        {
            return _instance ?? (_instance = new DravaTorUpdateServer());
        }
        #endregion

        #region 
        private static DravaTorUpdateServer _instance;
        #endregion

        #region 
        /// <summary>
        /// Assigned by ReadDynamicVersionConfigFile only when the uid is on the gray list; the gray
        /// branch then reads GrayVersion, GrayVersionUrl and vVersionList from it.
        /// </summary>
        private LocalPresenterVersionInfo _versionConfigInfo;
        #endregion

        #region 
        public LocalPresenterVersionInfo VersionConfigInfo
        {
            get { return _versionConfigInfo; }
            set { _versionConfigInfo = value; }
        }

        #endregion

        #region 

        /// <summary>
        /// In the gray-list branch, a failed step returns "". In the regular update branch, a
        /// failed step falls back to the lowest numbered local version. Any exception anywhere
        /// returns "".
        /// </summary>
        public async Task<string> CheckPresenterEngineVersionAsync(long PresenterUid)
        {
            try
            {
                // An -engine="..." argument bypasses the config read, the download and every UI
                // state change. A relative value is resolved under the launch directory, and a
                // rooted one is returned unchanged.
                Regex pattern = new Regex("-engine=\"(?<VERSION>.*)\"");
                Match match = pattern.Match(Environment.CommandLine);
                if (match.Success)
                {
                    string projfullpath = match.Groups["VERSION"].Value;

                    if (!Path.IsPathRooted(projfullpath))
                    {
                        return GetVersionFullPath(projfullpath);
                    }
                    else
                    {
                        return projfullpath;
                    }
                }

                // The UI is put into its config-reading state before the first remote call.
                PresenterUpdateViewMode.Instance().SettingReadConfigState();

                // Removes top-level files whose names contain "zenterix" and ".7z". An archive
                // left behind by a failed download or extraction is cleared here before new
                // downloads are saved into the same directory.
                DelLocal7zVersion();

                // True only when the uid is in the decoded gray uid list; in that case
                // VersionConfigInfo has just been replaced.
                if (await ReadDynamicVersionConfigFile(PresenterUid))
                {
                    LogUtility.MainLog.Info("Presenter In Engine Gray List");

                    // Keeps only the directories named by keys of vVersionList and deletes the
                    // rest. This runs before the existence check, so a GrayVersion that is not a
                    // key in that map gets deleted and then downloaded again.
                    DeleteLocalVersionDirectory(VersionConfigInfo.vVersionList);

                    if (IsVersionExisted(VersionConfigInfo.GrayVersion))
                    {
                        LogUtility.MainLog.Info("Presenter In Engine Gray List And Local Existed");

                        PresenterUpdateViewMode.Instance().SettingFinishedState();

                        return GetVersionFullPath(VersionConfigInfo.GrayVersion);
                    }
                    else
                    {
                        LogUtility.MainLog.Info("Presenter In Engine Gray List but Local Is Not Existed");

                        PresenterUpdateViewMode.Instance().SettingStartDownloadState();

                        // The save path is the launch directory plus the last URL segment; ""
                        // means the URL or the directory was unusable.
                        string DownloadFilePath = GetDownLoadFileSavePath(VersionConfigInfo.GrayVersionUrl);

                        if (DownloadFilePath.Length == 0)
                            return "";

                        if (!DownloadFile(VersionConfigInfo.GrayVersionUrl, DownloadFilePath))
                            return "";

                        // Extracts into a directory named exactly GrayVersion, which is the name
                        // IsVersionExisted matches on the next start.
                        string UnCompressFilePath = GetUnCompressFileSavePath(VersionConfigInfo.GrayVersion);

                        if (UnCompressFilePath.Length == 0)
                            return "";

                        PresenterUpdateViewMode.Instance().SettingUnCompressState();

                        if (!UnCompress7zFile(DownloadFilePath, UnCompressFilePath))
                            return "";

                        // The archive is deleted only after a successful extraction. A failed
                        // attempt leaves it on disk for DelLocal7zVersion to remove on the next
                        // run.
                        if (File.Exists(DownloadFilePath))
                        {
                            File.Delete(DownloadFilePath);
                        }

                        PresenterUpdateViewMode.Instance().SettingFinishedState();

                        return GetVersionFullPath(VersionConfigInfo.GrayVersion);
                    }
                }

                LogUtility.MainLog.Info("Presenter Not In Engine Gray List");

                PresenterUpdateViewMode.Instance().SettingGetUpdateInfoState();

                var Rsp = await CheckPresenterUpdateAsync("1.0.0.0");

                // The update counts as not needed if the response is null, iIsUpdate is anything
                // but 1, or the new version or URL is null or empty; the launch then falls back to
                // the oldest local version.
                if (Rsp == null || Rsp.iIsUpdate != 1 || Rsp.sNewVersion == null
                    || Rsp.sNewVersion.Length == 0 || Rsp.sAppUrl == null ||
                    Rsp.sAppUrl.Length == 0)
                {
                    if (Rsp == null)
                    {
                        LogUtility.MainLog.Info("Update Rsp Is NULL");
                    }
                    else
                    {
                        LogUtility.MainLog.Info("Rsp.iIsUpdate={0}", Rsp.iIsUpdate);

                        if (Rsp.sNewVersion != null)
                        {
                            LogUtility.MainLog.Info("Rsp.sNewVersion={0}", Rsp.sNewVersion);
                        }

                        if (Rsp.sAppUrl != null)
                        {
                            LogUtility.MainLog.Info("Rsp.sAppUrl={0}", Rsp.sAppUrl);
                        }
                    }

                    LogUtility.MainLog.Info("Presenter Not In Engine Gray List And Dont Need Update");

                    PresenterUpdateViewMode.Instance().SettingFinishedState();

                    // Returns the numerically smallest local version directory, or "" when there
                    // is none.
                    return GetLocalLowestVersionDir();
                }

                string NeedUpdateVersion = ConvertDotVersionToRealVersion(Rsp.sNewVersion);

                // An empty result means the version string was malformed, so nothing is
                // downloaded.
                if (NeedUpdateVersion.Length == 0)
                {
                    PresenterUpdateViewMode.Instance().SettingFinishedState();

                    return GetLocalLowestVersionDir();
                }

                if (IsVersionExisted(NeedUpdateVersion))
                {
                    LogUtility.MainLog.Info("Presenter Not In Engine Gray List And Local Is Existed");

                    PresenterUpdateViewMode.Instance().SettingFinishedState();

                    return GetVersionFullPath(NeedUpdateVersion);
                }
                else
                {
                    LogUtility.MainLog.Info("Presenter Not In Engine Gray List And Need Update");

                    PresenterUpdateViewMode.Instance().SettingStartDownloadState();

                    string DownloadFilePath = GetDownLoadFileSavePath(Rsp.sAppUrl);

                    if (DownloadFilePath.Length == 0)
                        return GetLocalLowestVersionDir();

                    // Result codes sent to the server: 1 means the download failed, 0 it
                    // succeeded, 3 the extraction failed and 2 it succeeded. The report call is
                    // async void, so this method continues without waiting for it.
                    if (!DownloadFile(Rsp.sAppUrl, DownloadFilePath))
                    {
                        reqReportUpdateResultAsync(Rsp.iRuleId, 1);

                        return GetLocalLowestVersionDir();
                    }
                    else
                    {
                        reqReportUpdateResultAsync(Rsp.iRuleId, 0);
                    }

                    string UnCompressFilePath = GetUnCompressFileSavePath(NeedUpdateVersion);

                    if (UnCompressFilePath.Length == 0)
                        return GetLocalLowestVersionDir();

                    PresenterUpdateViewMode.Instance().SettingUnCompressState();

                    if (!UnCompress7zFile(DownloadFilePath, UnCompressFilePath))
                    {
                        reqReportUpdateResultAsync(Rsp.iRuleId, 3);

                        return GetLocalLowestVersionDir();
                    }
                    else
                    {
                        reqReportUpdateResultAsync(Rsp.iRuleId, 2);
                    }

                    if (File.Exists(DownloadFilePath))
                    {
                        File.Delete(DownloadFilePath);
                    }

                    // Prunes local versions only after a successful install: it drops non-numeric
                    // directories and keeps the four highest numbered ones.
                    KeepLocalVersionNum();

                    PresenterUpdateViewMode.Instance().SettingFinishedState();

                    return GetVersionFullPath(NeedUpdateVersion);
                }
            }
            catch (Exception)
            {
                // Every exception in the flow ends here, and the method returns "".
                LogUtility.MainLog.Fatal("Engine Check Exception");
            }
            return "";

        }

        /// <summary>
        /// Reads the gray-list config; returns true and stores it only when PresenterUid is listed.
        /// On any false return the previously stored VersionConfigInfo stays as it was.
        /// </summary>
        private async Task<bool> ReadDynamicVersionConfigFile(long PresenterUid)
        {
            try
            {
                // A non-positive uid can never be on the gray list, so no request is sent.
                if (PresenterUid <= 0)
                    return false;

                var Req = new GetPresenterConfigReq();

                Req.tId = new UserId();

                Req.mpParams = new Dictionary<string, string>();

                Req.mpParams.Add(@"zenterix_version", "1");

                // Tries once with the fourth argument true and, if that returns null, once more
                // with it false; both attempts pass 3000.
                var Rsp = await WupHelper.GetAsync<GetPresenterConfigReq, GetPresenterConfigRsp>(Req,
                                                                                                    "liveui",
                                                                                                    "getPresenterConfig", true,
                                                                                                    3000, false);

                if (Rsp == null)
                    Rsp = await WupHelper.GetAsync<GetPresenterConfigReq, GetPresenterConfigRsp>(Req,
                                                                                                    "liveui",
                                                                                                    "getPresenterConfig",
                                                                                                    false,
                                                                                                    3000, false);

                if (Rsp == null || Rsp.mpConfig == null)
                    return false;


                // The config must contain a "version_list" entry whose value is non-null and
                // non-empty.
                if (!Rsp.mpConfig.ContainsKey("version_list"))
                    return false;

                string VersionInfo = Rsp.mpConfig["version_list"];

                if (VersionInfo == null)
                    return false;

                if (VersionInfo.Length == 0)
                    return false;

                // The value is Base64 text of a Jce-encoded LocalPresenterVersionInfo. Invalid
                // Base64 or a decode error throws, and the catch turns that into false.
                JceInputStream jceInputStream = new JceInputStream(Convert.FromBase64String(VersionInfo));
                var VersionConfigInfo = new LocalPresenterVersionInfo();
                VersionConfigInfo.ReadFrom(jceInputStream);

                // The decoded info is thrown away unless the uid is in vGrayUidList.
                if (!VersionConfigInfo.vGrayUidList.Contains(PresenterUid))
                    return false;

                this.VersionConfigInfo = VersionConfigInfo;

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Same two-attempt pattern as the config read. Returns null if both attempts yield nothing
        /// or an exception is thrown.
        /// </summary>
        private async Task<GetMobileUpdateInfoRsp> CheckPresenterUpdateAsync(string EngineVersion)
        {
            try
            {
                var Req = new GetMobileUpdateInfoReq();
                Req.tId = new UserId();
                // The engine version goes into the UA string between the "pc_engine&" prefix and
                // the fixed suffix.
                Req.tId.sZenteRixUA = string.Format("pc_engine&{0}&huyapc", EngineVersion);
                Req.sSystemMobileInfo = "";
                Req.sMd5 = "";

                var Rsp = await WupHelper.GetAsync<GetMobileUpdateInfoReq, GetMobileUpdateInfoRsp>(Req,
                                                                                                    servantName,
                                                                                                    getUpdateInfoFuncName, true,
                                                                                                    3000, false);
                if (Rsp == null)
                    Rsp = await WupHelper.GetAsync<GetMobileUpdateInfoReq, GetMobileUpdateInfoRsp>(Req,
                                                                                                    servantName,
                                                                                                    getUpdateInfoFuncName, false,
                                                                                                    3000, false);

                return Rsp;
            }
            catch (Exception)
            {
            }
            return null;
        }

        #endregion

        #region 

        /// <summary>
        /// True only if the launch directory has a direct subdirectory whose name exactly matches
        /// version (case-sensitive). The directory's contents are not checked, and the launch
        /// directory is not created if missing.
        /// </summary>
        private bool IsVersionExisted(string version)
        {
            try
            {
                if (version == null || version.Length == 0)
                    return false;

                string DirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (DirPath.Length == 0)
                    return false;

                DirPath = Path.Combine(DirPath, @"ZenterixLaunch");

                if (!Directory.Exists(DirPath))
                    return false;

                DirectoryInfo VersionDir = new DirectoryInfo(DirPath);

                foreach (DirectoryInfo dir in VersionDir.GetDirectories())
                {
                    if (dir.Name == version)
                        return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Only the keys of VersionList are used, as directory names to keep; the values are
        /// ignored. A null or empty map deletes nothing. An exception stops the remaining deletions
        /// and is swallowed.
        /// </summary>
        private void DeleteLocalVersionDirectory(Dictionary<string, string> VersionList)
        {
            try
            {
                if (VersionList == null || VersionList.Count == 0)
                    return;

                string DirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (DirPath.Length == 0)
                    return;

                DirPath = Path.Combine(DirPath, @"ZenterixLaunch");

                if (!Directory.Exists(DirPath))
                    return;

                DirectoryInfo VersionDir = new DirectoryInfo(DirPath);

                List<string> DelList = new List<string>();


                // Full paths are collected first and deleted afterwards, each recursively, so the
                // directory listing is never changed while it is being enumerated.
                foreach (DirectoryInfo dir in VersionDir.GetDirectories())
                {
                    if (!VersionList.ContainsKey(dir.Name))
                    {
                        DelList.Add(dir.FullName);
                    }
                }

                foreach (var item in DelList)
                {
                    if (Directory.Exists(item))
                    {
                        Directory.Delete(item, true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private string GetFileNameByUrl(string url)
        {
            try
            {
                return url.Split('/').Last();
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Unlike IsVersionExisted and the deletion helpers, this creates the launch directory when
        /// it is missing. Every path builder that calls it therefore guarantees the directory
        /// exists.
        /// </summary>
        private string GetZenterixLaunchDirectoryPath()
        {
            try
            {
                string ZenterixLaunchDirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (ZenterixLaunchDirPath.Length == 0)
                {
                    return "";
                }

                ZenterixLaunchDirPath = Path.Combine(ZenterixLaunchDirPath, @"ZenterixLaunch");

                if (!Directory.Exists(ZenterixLaunchDirPath))
                {
                    Directory.CreateDirectory(ZenterixLaunchDirPath);
                }

                return ZenterixLaunchDirPath;
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Requires a well-formed absolute URI, so a relative URL returns "" before any file name
        /// is derived.
        /// </summary>
        private string GetDownLoadFileSavePath(string url)
        {
            try
            {
                if (url == null || url.Length == 0 ||
                    !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    return "";

                string ZenterixLaunchDirPath = GetZenterixLaunchDirectoryPath();

                if (ZenterixLaunchDirPath.Length == 0)
                    return "";

                string FileName = GetFileNameByUrl(url);

                if (FileName.Length == 0)
                    return "";

                return Path.Combine(ZenterixLaunchDirPath, FileName);
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Streams the response to SavePath in 8 KiB chunks; FileMode.Create overwrites an existing
        /// file. If an exception occurs, the partly written file stays on disk and the method
        /// returns false.
        /// </summary>
        private bool DownloadFile(string VersionUrl, string SavePath)
        {
            try
            {
                if (VersionUrl == null || VersionUrl.Length == 0 ||
                !Uri.IsWellFormedUriString(VersionUrl, UriKind.Absolute))
                    return false;

                using (HttpWebResponse Response = (HttpWebResponse)WebRequest.Create(VersionUrl).GetResponse())
                {

                // Passed unchanged to the progress view; HttpWebResponse reports -1 here when the
                // server sends no length.
                long totalLength = Response.ContentLength;

                long totalDownloadedByte = 0;

                Stream netStream = Response.GetResponseStream();
                using (Stream fileStream = new FileStream(SavePath, FileMode.Create))
                {

                byte[] read = new byte[8 * 1024];
                int realReadLen = netStream.Read(read, 0, read.Length);

                while (realReadLen > 0)
                {
                    fileStream.Write(read, 0, realReadLen);
                    totalDownloadedByte += realReadLen;
                    realReadLen = netStream.Read(read, 0, read.Length);

                    // Runs after the next read, so each report carries the cumulative byte count.
                    // The final report, made once a read returns 0, equals the full downloaded
                    // size.
                    PresenterUpdateViewMode.Instance().SettingDownloadPercentState(totalLength, totalDownloadedByte);
                }

                netStream.Close();
                fileStream.Close();

                return true;
                }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        private string GetUnCompressFileSavePath(string VersionDir)
        {
            try
            {
                if (VersionDir == null || VersionDir.Length == 0)
                    return "";

                string ZenterixLaunchDirPath = GetZenterixLaunchDirectoryPath();

                if (ZenterixLaunchDirPath.Length == 0)
                    return "";

                return Path.Combine(ZenterixLaunchDirPath, VersionDir);
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Returns false if the archive is missing or the launch directory cannot be obtained or
        /// created.
        /// </summary>
        private bool UnCompress7zFile(string filePath, string SavePath)
        {
            try
            {
                if (!File.Exists(filePath))
                    return false;

                if (GetZenterixLaunchDirectoryPath().Length == 0)
                    return false;

                // The target directory is deleted first so that files from an earlier extraction
                // into the same version directory do not survive alongside the new ones.
                if (Directory.Exists(SavePath))
                {
                    Directory.Delete(SavePath, true);
                }

                SevenZipExtractor Extractor = new SevenZipExtractor(filePath);

                Extractor.ExtractAll(SavePath, false, true);

                return true;


            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Only names of at least 7 characters that parse as a positive long are considered. For
        /// example, directories "1030000", "1021003" and "tmp" give the path ending in "1021003".
        /// Returns "" when nothing qualifies.
        /// </summary>
        private string GetLocalLowestVersionDir()
        {
            try
            {
                string ZenterixLaunchDirPath = GetZenterixLaunchDirectoryPath();

                if (ZenterixLaunchDirPath.Length == 0)
                    return "";

                long LowestVersionDir = long.MaxValue;

                DirectoryInfo VersionDir = new DirectoryInfo(ZenterixLaunchDirPath);

                foreach (DirectoryInfo dir in VersionDir.GetDirectories())
                {
                    long tmp = 0;
                    if (dir.Name.Length >= 7 && long.TryParse(dir.Name, out tmp) && tmp > 0)
                    {
                        if (tmp < LowestVersionDir)
                        {
                            LowestVersionDir = tmp;
                        }
                    }
                }

                if (LowestVersionDir == long.MaxValue)
                {
                    return "";
                }

                return Path.Combine(ZenterixLaunchDirPath, LowestVersionDir.ToString());
            }
            catch (Exception)
            {
            }

            return "";
        }

        private string ConvertDotVersionToRealVersion(string DotVersion)
        {
            try
            {
                if (DotVersion == null || DotVersion.Length == 0)
                    return "";

                string[] vers = DotVersion.Split('.');

                if (vers == null || vers.Length != 4)
                    return "";

                if (vers[0].Length == 0 || vers[0] == "0" || vers[0] == "00")
                    return "";

                int tmp = 0;

                if (!int.TryParse(vers[0], out tmp) || tmp < 0)
                    return "";

                string Result = vers[0];

                for (int i = 1; i < 4; i++)
                {
                    if (vers[i].Length == 0)
                        return "";

                    tmp = 0;

                    if (!int.TryParse(vers[i], out tmp) || tmp < 0)
                        return "";

                    if (vers[i].Length == 1)
                    {
                        Result += "0";
                        Result += vers[i];
                    }
                    else
                    {
                        Result += vers[i];
                    }
                }

                return Result;
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Deletes every directory whose name is not a 7-or-more-character positive number. If more
        /// than four numbered directories remain, it deletes all but the four with the largest
        /// values; e.g. six versions lose their two lowest.
        /// </summary>
        private void KeepLocalVersionNum()
        {
            try
            {
                string ZenterixLaunchDirPath = GetZenterixLaunchDirectoryPath();

                if (ZenterixLaunchDirPath.Length == 0)
                    return;

                List<string> DelList = new List<string>();

                Dictionary<long, string> vers = new Dictionary<long, string>();

                DirectoryInfo VersionDir = new DirectoryInfo(ZenterixLaunchDirPath);

                foreach (DirectoryInfo dir in VersionDir.GetDirectories())
                {
                    long tmp = 0;
                    // Two names that parse to the same number, such as "1021003" and "01021003",
                    // make vers.Add throw. Because the loop stops before any deletion, nothing is
                    // removed in that case.
                    if (dir.Name.Length < 7 || !long.TryParse(dir.Name, out tmp) || tmp <= 0)
                    {
                        DelList.Add(dir.FullName);
                    }
                    else
                    {
                        vers.Add(tmp, dir.FullName);
                    }
                }

                foreach (var item in DelList)
                {
                    if (Directory.Exists(item))
                    {
                        Directory.Delete(item, true);
                    }
                }

                if (vers.Count > 4)
                {
                    var LowestVersionDirs = vers.OrderByDescending((ver) => { return ver.Key; });

                    int index = 0;

                    foreach (KeyValuePair<long, string> item in LowestVersionDirs)
                    {
                        index++;
                        if (index <= 4)
                            continue;

                        if (Directory.Exists(item.Value))
                        {
                            Directory.Delete(item.Value, true);
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks only files directly in the launch directory, with case-sensitive substring
        /// matches; the directory is not created if missing.
        /// </summary>
        private void DelLocal7zVersion()
        {
            try
            {
                string DirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                if (DirPath.Length == 0)
                    return;

                DirPath = Path.Combine(DirPath, @"ZenterixLaunch");

                if (!Directory.Exists(DirPath))
                    return;

                List<string> DelList = new List<string>();

                DirectoryInfo VersionDir = new DirectoryInfo(DirPath);

                foreach (FileInfo file in VersionDir.GetFiles())
                {
                    if (file.Name.Contains("zenterix") && file.Name.Contains(".7z"))
                    {
                        DelList.Add(file.FullName);
                    }
                }

                foreach (var item in DelList)
                {
                    if (File.Exists(item))
                    {
                        File.Delete(item);
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Joins the version onto the launch directory without checking that the version directory
        /// exists. A null version throws inside Path.Combine, which the catch turns into "".
        /// </summary>
        private string GetVersionFullPath(string version)
        {
            try
            {
                string ZenterixLaunchDirPath = GetZenterixLaunchDirectoryPath();

                if (ZenterixLaunchDirPath.Length == 0)
                    return "";

                return Path.Combine(ZenterixLaunchDirPath, version);
            }
            catch (Exception)
            {

            }

            return "";
        }

        /// <summary>
        /// The method is async void, so callers cannot await it or observe failures; every
        /// exception is swallowed here. A non-positive RuleId sends nothing.
        /// </summary>
        private async void reqReportUpdateResultAsync(int RuleId, int Result)
        {
            try
            {
                if (RuleId <= 0)
                    return;

                var Req = new ReportMobileUpdateResultReq();

                Req.tId = new UserId();

                string PcVersion = UpdateViewModel.Instance().CurrentVersion;

                // The UA string uses UpdateViewModel's CurrentVersion with a "pc_exe" prefix,
                // unlike the "pc_engine" string used for the update query.
                Req.tId.sZenteRixUA = string.Format("pc_exe&{0}&huyapc", PcVersion);
                Req.iRuleId = RuleId;
                Req.iType = Result;
                Req.sSystemMobileInfo = "";

                await WupHelper.GetAsync<ReportMobileUpdateResultReq, Object>(Req,
                                                                                servantName,
                                                                                "reportMobileUpdateResult", true,
                                                                                3000, false);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
