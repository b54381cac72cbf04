/*
 * Builds analytics event URLs and sends each one as a fire-and-forget HTTP GET, with one reporting
 * session per instance. The constructor fixes a base URL that carries the hashed guid and the uid,
 * creates a 15-second heartbeat timer without starting it, and makes a session ID. Startup sends a
 * startup event and starts the heartbeat, and EndUp sends an end event and stops it. Between the
 * two, each timer tick sends every non-empty pair in _vHeartKey. The setters write _vHeartKey on
 * the caller's threads while ticks read it on pool threads, so after construction every access
 * locks the dictionary itself; every method swallows its exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace MelreTia
{
    using System.Net.Http;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;

    class ReportImplement
    {
        /// <summary>
        /// Base for every report; the constructor appends mid and yyuid once, so each event sent
        /// later carries them and only adds its own "&amp;eid=..." and fields.
        /// </summary>
        private string _reporthuyapc = "http://ylog.analytics.example/c.gif?act=/event&pro=zenterix_pcexe&dty=live";


        /// <summary>
        /// Set once in the constructor as the 36-character GUID text followed directly by the
        /// current tick count digits; sent as-is with the startup event and used as the prefix of
        /// the heartbeat session_id.
        /// </summary>
        public string sSessionID { get; set; }
        /// <summary>
        /// Stays null if the constructor throws before the timer is created, which is why Startup
        /// and EndUp check it.
        /// </summary>
        private System.Timers.Timer _beatHeartTimer;
        /// <summary>
        /// Pairs appended to every heartbeat, plus the video fields read by startup and end events;
        /// the dictionary is also the lock object guarding itself.
        /// </summary>
        private Dictionary<string, string> _vHeartKey = new Dictionary<string, string>();
        public ReportImplement(string guid, string uid)
        {
            try
            {
                // In test mode the reports go to the stand-in server's HTTP port on this machine, on the same path and query.
                _reporthuyapc = RensaNia.RensaNiaServer.Instance().TestAddress(_reporthuyapc, Wup.WupHelper.Url);

                //设置md5加密ID
                if (guid != null && guid.Length > 0)
                {
                    // A non-empty guid gives 32 lowercase hex characters here.
                    string sMID = GetStringMD5(guid);
                    _reporthuyapc = _reporthuyapc + "&mid=" + sMID;
                }

                // Reporter passes lUid.ToString(), so a uid of 0 becomes "0" and adds no yyuid;
                // null is skipped as well.
                if (uid != null && uid != "0")
                {
                    // 加入yyuid防止cookie被清除后数据丢失
                    _reporthuyapc = _reporthuyapc + "&yyuid=" + uid;
                }

                //获取当前应用版本信息
                string sversion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();

                //设置心跳时插入key
                _vHeartKey.Add("iver", sversion);
                _vHeartKey.Add("uver", sversion);

                // AutoReset defaults to true, so once started the tick repeats every 15000 ms
                // until Stop, and Elapsed runs on a thread-pool thread.
                _beatHeartTimer = new System.Timers.Timer(15000);//15秒一次心跳
                _beatHeartTimer.Elapsed += new ElapsedEventHandler(OnBeatHeartEvent);

                //获取每次打开的唯一会话ID
                sSessionID = System.Guid.NewGuid().ToString() + System.DateTime.Now.Ticks.ToString();
            }
            catch
            {

            }
        }


        public void Startup()
        {
            try
            {
                string sContext = _reporthuyapc + "&eid=startup";//enventID
                sContext = sContext + "&session_id=" + sSessionID;
                sContext = sContext + "&ati=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                // Only the three video fields are added here, not the full heartbeat set such as
                // iver or game_id.
                sContext += this.MakeUpVideoInfoReportString();
                HttpReport(sContext);

                // Stopping before Start restarts the interval, so the next heartbeat comes a full
                // 15 seconds after this startup event even if the timer was already running.
                if (_beatHeartTimer != null)
                {
                    if (_beatHeartTimer.Enabled)
                    {
                        _beatHeartTimer.Stop();
                    }
                    _beatHeartTimer.Start();
                }
            }
            catch
            {
            }
        }


        public void EndUp()
        {
            try
            {
                // Unlike the startup event, no session_id is added; the mid and yyuid from the
                // base URL tie it to the session.
                string sLog = _reporthuyapc + "&eid=endup";
                sLog = sLog + "&ati=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                sLog += this.MakeUpVideoInfoReportString();
                HttpReport(sLog);

                // After this the instance stays usable, and a later Startup restarts the
                // heartbeat.
                if (_beatHeartTimer != null)
                {
                    if (_beatHeartTimer.Enabled)
                    {
                        _beatHeartTimer.Stop();
                    }
                    _beatHeartTimer.Stop();
                }
            }
            catch
            {
            }
        }

        private void OnBeatHeartEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Query order is eid, then the heartbeat pairs, then ati, which is the local time
                // as 14 digits.
                string sLog = _reporthuyapc + "&eid=heartbeat" + makeupHeartKey();
                sLog = sLog + "&ati=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                HttpReport(sLog);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Concatenates "&amp;key=value" for each entry in dictionary enumeration order, skipping
        /// any empty key or value, so the empty cid set by Reporter.Startup is left out. A null
        /// value throws inside the loop, and the catch then returns the pairs built before it.
        /// </summary>
        private string makeupHeartKey()
        {
            string tmpStr = "";
            try
            {
                lock (_vHeartKey)
                {
                    foreach (var iter in _vHeartKey)
                    {
                        if (iter.Key.Length > 0 && iter.Value.Length > 0)
                        {
                            tmpStr = tmpStr + "&" + iter.Key + "=" + iter.Value;
                        }
                    }
                }
            }
            catch
            {
            }
            return tmpStr;
        }

        /// <summary>
        /// Looks the keys up in the fixed order line, encode, definition; with only video_encode
        /// set to "h264", the result is "&amp;video_encode=h264", and with none set it is "".
        /// </summary>
        private string MakeUpVideoInfoReportString()
        {
            string sURLEx = "";
            try
            {
                lock (_vHeartKey)
                {

                    if (_vHeartKey.ContainsKey("video_line"))
                    {
                        sURLEx = sURLEx + "&video_line=" + _vHeartKey["video_line"];
                    }

                    if (_vHeartKey.ContainsKey("video_encode"))
                    {
                        sURLEx = sURLEx + "&video_encode=" + _vHeartKey["video_encode"];
                    }

                    if (_vHeartKey.ContainsKey("video_definition"))
                    {
                        sURLEx = sURLEx + "&video_definition=" + _vHeartKey["video_definition"];
                    }
                }
            }
            catch
            {
            }
            return sURLEx;
        }
        /// <summary>
        /// Queues the GET on the thread pool and returns at once, so callers never wait or learn
        /// the outcome. Each request has an 8-second timeout, and any failure inside the task, such
        /// as a bad URL, a timeout or a network error, is swallowed with no retry.
        /// </summary>
        private void HttpReport(string sReport)
        {
            try
            {
                _ = Task.Run(async () =>
                {
                    try
                    {
                        using (var hc = new HttpClient())
                        {
                            // 超时时间
                            hc.Timeout = TimeSpan.FromSeconds(8);

                            var response = await hc.GetAsync(sReport);

                            // The status is read but never acted on, so a non-success response
                            // ends the same way as a success.
                            _ = response.IsSuccessStatusCode;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                );
            }
            catch (System.Exception)
            {
            }
        }
        public void ClickReport(string clickKey)
        {
            try
            {
                // The key goes after "click/"; a key of "play" gives "&eid=click/play", with no
                // time, session or video fields added.
                string sLog = _reporthuyapc + "&eid=click/" + clickKey;
                HttpReport(sLog);
            }
            catch
            {
            }
        }


        public void NormalReport(string EventKey)
        {
            try
            {
                // The event key becomes eid as given, with nothing else appended.
                string sLog = _reporthuyapc + "&eid=" + EventKey;
                HttpReport(sLog);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A positive PUid sets ayyuid and cid, while 0 or less keeps any earlier values.
        /// session_id and game_id are refreshed on every call.
        /// </summary>
        public void SetPresenterUid(long PUid, int gameId, string sChannel)
        {
            try
            {
                if (PUid > 0)
                {
                    lock (_vHeartKey)
                    {
                        _vHeartKey["ayyuid"] = PUid.ToString();
                        _vHeartKey["cid"] = sChannel;
                    }
                }

                lock (_vHeartKey)
                {
                    //每次打开playSDK的时候设置一个时间戳 不管是否切换主播
                    _vHeartKey["session_id"] = sSessionID + "/" + PUid.ToString() + System.DateTime.Now.Ticks.ToString();
                    _vHeartKey["game_id"] = gameId.ToString();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// An empty string removes video_line, so neither heartbeats nor startup or end events
        /// carry it. A null argument throws on Length, and the catch leaves the earlier value in
        /// place.
        /// </summary>
        public void SetVideoLineInfo(string LineInfo)
        {
            try
            {
                if (LineInfo.Length == 0)
                {
                    lock (_vHeartKey)
                    {
                        _vHeartKey.Remove("video_line");
                    }
                }
                else
                {
                    lock (_vHeartKey)
                    {
                        if (_vHeartKey.ContainsKey("video_line"))
                        {
                            _vHeartKey["video_line"] = LineInfo;
                        }
                        else
                        {
                            _vHeartKey.Add("video_line", LineInfo);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same rules as SetVideoLineInfo, applied to video_encode.
        /// </summary>
        public void SetVideoEncode(string Encode)
        {
            try
            {
                if (Encode.Length == 0)
                {
                    lock (_vHeartKey)
                    {
                        _vHeartKey.Remove("video_encode");
                    }
                }
                else
                {
                    lock (_vHeartKey)
                    {
                        if (_vHeartKey.ContainsKey("video_encode"))
                        {
                            _vHeartKey["video_encode"] = Encode;
                        }
                        else
                        {
                            _vHeartKey.Add("video_encode", Encode);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Same rules as SetVideoLineInfo, applied to video_definition.
        /// </summary>
        public void SetVideoRate(string Rate)
        {
            try
            {
                if (Rate.Length == 0)
                {
                    lock (_vHeartKey)
                    {
                        _vHeartKey.Remove("video_definition");
                    }
                }
                else
                {
                    lock (_vHeartKey)
                    {
                        if (_vHeartKey.ContainsKey("video_definition"))
                        {
                            _vHeartKey["video_definition"] = Rate;
                        }
                        else
                        {
                            _vHeartKey.Add("video_definition", Rate);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits; 0x0A becomes
        /// "0a", so 16 bytes give 32 characters. Empty input returns "", and on an exception the
        /// input comes back unchanged.
        /// </summary>
        private string GetStringMD5(string OriString)
        {
            try
            {
                if (OriString.Length == 0)
                {
                    return "";
                }

                MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
                byte[] buffer = md5CryptoServiceProvider.ComputeHash(Encoding.UTF8.GetBytes(OriString));

                StringBuilder stringBuilder = new StringBuilder();
                for (int index = 0; index < buffer.Length; ++index)
                {
                    stringBuilder.Append(buffer[index].ToString("x2"));
                }
                return stringBuilder.ToString();
            }
            catch (System.Exception)
            {
            }
            return OriString;
        }
    }
}
