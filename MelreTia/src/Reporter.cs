/*
 * Routes the program's reporting calls through one lazily created Reporter to ReportImplement
 * instances kept per guid. Startup creates or restarts the instance for a guid, and the first guid
 * started becomes the only target of click and normal reports. The four setters cache their value
 * and push it to every existing instance, so an instance created later starts from the latest
 * line, encode, rate and presenter uid. Click and normal reports made before any Startup are
 * dropped.
 */
using System;
using System.Collections.Generic;


namespace MelreTia
{
    public class Reporter
    {
        /// <summary>
        /// Keyed by guid. Entries are never removed, and EndUp only stops them, so a later Startup
        /// with the same guid reuses the instance and its session ID.
        /// </summary>
        private static Dictionary<string, ReportImplement> _vImplement = new Dictionary<string, ReportImplement>();
        private long PresenterUid;
        // 当前在直播的房间号
        private string sCurrentKey = "";
        static private Reporter _instance;
        private Reporter()
        { 
        }
        public static Reporter Instance()
        { 
            // The instance is created on the first call and returned on every later one.
            return _instance ?? (_instance = new Reporter());
        }
        /*
        *	引擎和SDK初始化的时候需要调用此接口
        *	guid : 应用程序的 GUID
        *	lUid : 应用程序的 UID
        */
        public void Startup(string guid, long lUid)
        {
            try
            {
                // A null guid throws here, and the catch makes the call do nothing. An empty guid
                // gets a random one, so each such call creates a separate instance.
                if (guid.Length == 0)
                {
                    guid = System.Guid.NewGuid().ToString();
                }


                // Only the first guid ever started is set; later guids never become the report
                // target.
                if (sCurrentKey.Length <= 0)
                    sCurrentKey = guid;


                if (_vImplement.ContainsKey(guid))
                {
                    // The existing instance already holds current settings because the setters
                    // push to all instances, so it only needs restarting.
                    _vImplement[guid].Startup();
                }
                else
                {
                    _vImplement[guid] = new ReportImplement(guid, lUid.ToString());
                    // The cached presenter uid is passed with game 0 and an empty channel; if that
                    // uid is 0, only session_id and game_id get set.
                    _vImplement[guid].SetPresenterUid(PresenterUid, 0, "");
                    // The cached values default to "", which for a new instance means the remove
                    // branch, so nothing is added.
                    _vImplement[guid].SetVideoLineInfo(VideoLineInfo);
                    _vImplement[guid].SetVideoEncode(VideoEncode);
                    _vImplement[guid].SetVideoRate(VideoRate);
                    _vImplement[guid].Startup();
                }
            }
            catch
            {
            }
        }


        /*
        *	引擎和SDK卸载的时候需要调用此接口
        *	guid : 应用程序的 GUID
        */
        public void EndUp(string guid)
        {
            try
            {
                // An unknown guid is ignored.
                if (_vImplement.ContainsKey(guid))
                {
                    _vImplement[guid].EndUp();
                }
            }
            catch
            {
            }
        }


        /*
        *	按钮点击模块调用
        *	clickKey : 按钮点击对应的Key 具体格式请参考《黄页-点击类日志格式-20170224.docx》
        */
        public void ClickReport(string clickKey)
        {
            try
            {
                // Before any Startup, sCurrentKey is "", so the click is dropped.
                if (sCurrentKey.Length > 0 && _vImplement.ContainsKey(sCurrentKey))
                {
                    _vImplement[sCurrentKey].ClickReport(clickKey);
                }
            }
            catch
            {
            }
        }

        /*
        *	一般日志模块调用
        *	EventKey : 日志关键字 黄页上对于区域
        */
        public void NormalReport(string EventKey)
        {
            try
            {
                if (sCurrentKey.Length > 0 && _vImplement.ContainsKey(sCurrentKey))
                {
                    _vImplement[sCurrentKey].NormalReport(EventKey);
                }
            }
            catch (Exception)
            {
            }
        }

        /*
        *	当前在直播的主播uid
        */
        public void SetPresenterUid(long PUid, int gameid, string channel)
        {
            try
            {
                // Only the uid is cached; gameid and channel are not, so instances created later
                // start with game 0 and an empty channel.
                PresenterUid = PUid;
                foreach (var iter in _vImplement)
                {
                    if (null != iter.Value)
                    {
                        iter.Value.SetPresenterUid(PUid, gameid, channel);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
        *	当前直播线路
        */
        public void SetVideoLineInfo(string LineInfo)
        {
            try
            {
                VideoLineInfo = LineInfo;
                foreach (var iter in _vImplement)
                {
                    if (null != iter.Value)
                    {
                        iter.Value.SetVideoLineInfo(LineInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
        *	当前直播视频编码
        */
        public void SetVideoEncode(string encode)
        {
            try
            {
                VideoEncode = encode;
                foreach (var iter in _vImplement)
                {
                    if (null != iter.Value)
                    {
                        iter.Value.SetVideoEncode(encode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
        *	当前直播视频清晰度
        */
        public void SetVideoRate(string rate)
        {
            try
            {
                VideoRate = rate;
                foreach (var iter in _vImplement)
                {
                    if (null != iter.Value)
                    {
                        iter.Value.SetVideoRate(rate);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The three fields start as "", so instances created before any setter call carry no video
        /// fields.
        /// </summary>
        private string VideoLineInfo = "";
        private string VideoEncode = "";
        private string VideoRate = "";
    }
}
