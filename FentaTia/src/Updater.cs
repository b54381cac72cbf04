// The updater's work beside its window: one copy at a time (the mutex), the update check and the package download.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ElvoNia;

namespace FentaTia
{
    public static class Updater
    {
        /// <summary>Where the package is saved.</summary>
        public static readonly string DownloadFolder = Path.Combine(Path.GetTempPath(), "ZenterixUpdate");

        /// <summary>Takes the mutex ZenterixUpdateStartMutex; false when another copy already holds it.</summary>
        public static bool IsFirstCopy(out Mutex mutex)
        {
            mutex = new Mutex(true, "ZenterixUpdateStartMutex", out bool first);
            return first;
        }

        /// <summary>
        /// Asks the update server about version (getMobileUpdateInfo, as the client does), downloads the package that
        /// the reply names (sAppUrl) into DownloadFolder and hands its path to downloaded; tip gets each step's text.
        /// </summary>
        public static async Task UpdateAsync(string version, Action<string> tip, Action<int> progress, Action<string> downloaded)
        {
            try
            {
                UpdateViewModel vm = UpdateViewModel.Instance();
                if (version != null)
                {
                    vm.CurrentVersion = version;
                }
                tip("正在获取更新信息");
                await vm.ReqAudienceUpdateInfoAsync();
                var info = vm.AudienceUpdateInfo;
                if (info == null)
                {
                    tip("获取更新信息失败");
                    return;
                }
                if (info.iIsUpdate != 1 || !Uri.IsWellFormedUriString(info.sAppUrl, UriKind.Absolute))
                {
                    tip("当前已是最新版本");
                    return;
                }
                tip("正在下载新版本 " + info.sNewVersion);
                downloaded(await DownloadAsync(info.sAppUrl, DownloadFolder, progress));
            }
            catch (Exception)
            {
                tip("更新失败");
            }
        }

        /// <summary>Downloads url into folder under the file name the url ends with; progress gets the percent done.</summary>
        public static async Task<string> DownloadAsync(string url, string folder, Action<int> progress)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(new Uri(url).LocalPath));
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (s, e) => progress(e.ProgressPercentage);
                await client.DownloadFileTaskAsync(new Uri(url), file);
            }
            return file;
        }
    }
}
