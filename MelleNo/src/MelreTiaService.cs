/*
 * Builds event-report URLs and sends each as a background HTTP GET whose result is ignored. A
 * single lazily created instance reports a startup event as it is constructed, then starts a
 * five-minute DispatcherTimer that reports a heartbeat on each tick. Each report appends common
 * parameters to a fixed base URL: a hashed device id, the entry assembly version, an OS label,
 * first-screen colour depth and size, login user id and passport, and a local timestamp. The OS
 * label, screen data and device id are worked out once and cached in fields for later reports.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using VelraNor;

namespace MelleNo
{
    public class MelreTiaService
    {
        /// <summary>
        /// Holds the one instance returned by Instance; it is null until the first call.
        /// </summary>
        private static MelreTiaService _service = null;

        // 用点聚合的action定义
        private string _reportBase = "http://ylog.example/c.gif?act=/event&pro=zenterix_pcexe&dty=live";
        /// <summary>
        /// DispatcherTimer ticks run on the dispatcher of the thread that created the timer, so
        /// heartbeats fire only while that thread keeps a dispatcher loop running.
        /// </summary>
        private DispatcherTimer _heartBeatTimer = null;

        private Dictionary<string, int> ScreenDict = new Dictionary<string, int>();
        private string OsVersionInfo = "";
        private string MidInfo = "";

        public static MelreTiaService Instance()
        {
            // The first call runs the constructor, which sends the startup report; later calls
            // reuse the same object.
            return _service ?? (_service = new MelreTiaService());
        }

        private MelreTiaService()
        {
            _heartBeatTimer = new DispatcherTimer();
            _heartBeatTimer.Interval = TimeSpan.FromMinutes(5);
            _heartBeatTimer.Tick += BeatHeartTimer_Tick;
            _heartBeatTimer.Start();
            ReportEventById("startup", "");

        }

        // 要求5min一个心跳，参考IDC2
        private void BeatHeartTimer_Tick(object sender, EventArgs e)
        {
            ReportEventById("heartbeat", "");
        }

        public void ReportEventById(string event_id, string arg = "")
        {
            // For example, event id "heartbeat" gives the base URL followed by "&eid=heartbeat".
            string report = string.Format("{0}&eid={1}", _reportBase, event_id);

            // 公共参数
            report += string.Format("&mid={0}", GetDeviceMid());

            report += string.Format("&cha=huyapc");
            // One version string is sent under two parameter names.
            string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            report += string.Format("&ivr={0}", version);
            report += string.Format("&uve={0}", version);
            report += string.Format("&os={0}", GetOSVersion());

            Dictionary<string, int> screens = GetScreenInfo();
            // The screen keys exist only when at least one screen was found, so both blocks may
            // add nothing.
            if(screens.ContainsKey("BitsPixel"))
            {
                report += string.Format("&sco={0}", screens["BitsPixel"]);
            }
            if (screens.ContainsKey("Width") && screens.ContainsKey("Height"))
            {
                // A 1920 by 1080 screen gives "&sre=1920.1080".
                report += string.Format("&sre={0}.{1}", screens["Width"], screens["Height"]);
            }

            report += string.Format("&platform=huyapc");

            long uid = LoginServer.Server.lUid;
            // A zero user id is taken as not logged in, and the parameter is left out.
            if(uid != 0)
            {
                report += string.Format("&yyuid={0}", uid);
            }

            // Local time as 14 digits, year first, down to the second.
            report += string.Format("&ati={0}", DateTime.Now.ToString("yyyyMMddHHmmss"));

            // 用户ID
            long auid = LoginServer.Server.lUid;
            if (auid != 0)
            {
                report += string.Format("&ayyuid={0}", auid);
            }

            // 附属品
            if (event_id == "huyalive/anchor/livetime")
            {
                report += string.Format("&dur={0}", arg);
            }

            string passport = LoginServer.Server.sPassPort;
            // The passport is added only when it is neither null nor empty.
            if (passport != null && passport.Length != 0)
            {
                report += string.Format("&pas={0}", passport);
            }

            // 发送
            HttpReport(report);
        }

        #region UTIL

        private void HttpReport(string sReport)
        {
            // Values are appended without URL encoding, so a value that makes the string an
            // invalid absolute URI causes the report to be dropped silently.
            if (!Uri.IsWellFormedUriString(sReport, UriKind.Absolute))
            {
                return;
            }

            // The task is not awaited, so the caller returns at once; failures, including the
            // three-second timeout, are caught and ignored, and the response is never read.
            Task taskHttp = Task.Run(async () =>
            {
                try
                {
                    using (HttpClient hc = new HttpClient() { Timeout = TimeSpan.FromSeconds(3) })
                    {
                        var resp = await hc.GetAsync(sReport);
                    }
                }
                catch
                {

                }
            });

        }

        // 获取OS版本
        private string GetOSVersion()
        {
            // An empty string means not yet computed; every branch below sets a non-empty label,
            // so the mapping runs only once.
            if(OsVersionInfo.Length != 0)
            {
                return OsVersionInfo;
            }

            // ref: https://msdn.microsoft.com/en-us/library/system.environment.osversion(v=vs.110).aspx

            OperatingSystem os = Environment.OSVersion;
            int major = os.Version.Major;
            int minor = os.Version.Minor;

            // Maps major.minor to a label, for example 6.1 gives "win7"; any pair not listed, such
            // as 10.0, gives "winx".
            if(major == 5 && minor == 1)
            {
                OsVersionInfo = ("winxp");
            }
            else if(major == 5 && minor == 2)
            {
                OsVersionInfo = ("win2003");
            }
            else if (major == 6 && minor == 0)
            {
                OsVersionInfo = ("vista");
            }
            else if (major == 6 && minor == 1)
            {
                OsVersionInfo = ("win7");
            }
            else if (major == 6 && minor == 2)
            {
                OsVersionInfo = ("win8");
            }
            else
            {
                OsVersionInfo = ("winx");
            }

            return OsVersionInfo;

        }

        // 获取屏幕信息
        private Dictionary<string, int> GetScreenInfo()
        {
            // If no screen was found the dictionary stays empty, and the lookup is retried on the
            // next call.
            if(ScreenDict.Count != 0)
            {
                return ScreenDict;
            }

            if(Screen.AllScreens.Length > 0)
            {
                // Uses the first screen in Screen.AllScreens.
                ScreenDict.Add("BitsPixel", Screen.AllScreens[0].BitsPerPixel);
                ScreenDict.Add("Width", Screen.AllScreens[0].Bounds.Width);
                ScreenDict.Add("Height", Screen.AllScreens[0].Bounds.Height);
            }

            return ScreenDict;
        }

        private string GetDeviceMid()
        {
            // After the first full run this holds the 32-character hash, so the WMI queries run
            // only once.
            if (MidInfo.Length != 0)
            {
                return MidInfo;

            }
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Concatenates the ProcessorId of each processor; a null value adds nothing.
                MidInfo += mo.Properties["ProcessorId"].Value?.ToString();
            }

            //获取硬盘
            ManagementClass mcHD = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection mocHD = mcHD.GetInstances();
            foreach (ManagementObject mo in mocHD)
            {
                MidInfo += (string)mo.Properties["Model"].Value;
            }

            //获取网卡硬件地址
            ManagementClass mcNetWork = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection mocNetWork = mcNetWork.GetInstances();
            foreach (ManagementObject mo in mocNetWork)
            {
                // Only adapters with IP enabled add their MAC address.
                if ((bool)mo["IPEnabled"] == true)
                {
                    MidInfo += mo["MacAddress"].ToString();
                }
            }
            MD5CryptoServiceProvider oMd5 = new MD5CryptoServiceProvider();
            // The bytes depend on the system default encoding, so the same hardware strings can
            // hash differently under another code page.
            byte[] s = Encoding.Default.GetBytes(MidInfo);

            byte[] s1 = oMd5.ComputeHash(s);
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < s1.Length; i++)
            {

                // Each of the 16 MD5 bytes becomes two lowercase hex digits, giving 32 characters
                // that replace the raw concatenation.
                builder.Append(s1[i].ToString("x2"));
            }
            MidInfo = (builder.ToString());

            return MidInfo;

        }

        #endregion
    }
}
