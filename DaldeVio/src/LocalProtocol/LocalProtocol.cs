/*
 * Defines Jce-serializable records that the client keeps locally: launch reminders keyed by uid,
 * game entries, a viewing history nested as users, days and items, search terms, and two integer
 * settings. Each type writes its fields under fixed numeric tags in WriteTo and reads them back
 * under the same tags in ReadFrom. Nested lists are serialized by handing them, with their element
 * types, to the Jce streams. LocalDolaunchRecord also updates its list from text payloads and
 * converts itself to and from Base64 for storage.
 */
namespace DaldeVio.LocalProtocol
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Wup.Jce;

    /// <summary>
    /// 开播提醒数据
    /// </summary>
    public class LocalDoLaunchItem : JceStruct
    {
        public LocalDoLaunchItem()
        {
        }

        /// <summary>
        /// 主播Id
        /// </summary>
        public long lUid { set; get; }

        /// <summary>
        /// Guid paired with lUid; Apply replaces it for a known uid and GetGuid returns it.
        /// </summary>
        public string sGuid { set; get; }

        /// <summary>
        /// Reads lUid under tag 0 and sGuid under tag 1 with the required flag false. These tags
        /// must stay aligned with WriteTo.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            this.lUid = _is.Read(this.lUid, 0, false);
            this.sGuid = _is.Read(this.sGuid, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.lUid, 0);
            _os.Write(this.sGuid, 1, false);
        }
    }

    /// <summary>
    /// 开播提醒数据
    /// </summary>
    public class LocalDolaunchRecord : JceStruct
    {
        public LocalDolaunchRecord()
        {
        }

        /// <summary>
        /// Holds one entry per uid when it is filled through Apply. It stays null until Apply
        /// creates it or ReadFrom assigns it, and GetGuid tolerates the null list.
        /// </summary>
        public List<LocalDoLaunchItem> vDoLaunchList { set; get; }

        /// <summary>
        /// Applies a DoLaunch payload "&lt;uid&gt;#&lt;guid&gt;" or "&lt;uid&gt;&amp;&lt;guid&gt;". If '&amp;'
        /// appears anywhere it wins and the split happens at its first occurrence; "42&amp;ab" gives
        /// uid 42 and guid "ab". There is one entry per uid: a known uid only has its guid replaced.
        /// Returns true for '&amp;', which asks for an immediate DoLaunch.
        /// </summary>
        public bool Apply(string e)
        {
            // '#' is the default separator, but any '&' in the payload overrides it even when a
            // '#' comes first. So "1#a&b" splits at '&' into the uid text "1#a", which long.Parse
            // rejects with a FormatException.
            char keyword = '#';
            if (e.Contains("&"))
                keyword = '&';

            // With neither separator present, IndexOf gives -1 and Substring(0, -1) throws
            // ArgumentOutOfRangeException, so the payload must contain a separator.
            int index = e.IndexOf(keyword);
            long luid = long.Parse(e.Substring(0, index));
            // Everything after the first separator becomes the guid, including any later
            // separators: "7#a#b" gives guid "a#b".
            string sguid = e.Substring(index + 1);

            // The list is created on demand so that a freshly constructed record can accept
            // entries.
            if (vDoLaunchList == null)
                vDoLaunchList = new List<LocalDoLaunchItem>();

            // Looking up the uid before adding keeps each uid unique within the list.
            LocalDoLaunchItem item = vDoLaunchList.Find(it => it.lUid == luid);
            if (item != null)
                item.sGuid = sguid;
            else
                vDoLaunchList.Add(new LocalDoLaunchItem { lUid = luid, sGuid = sguid });
            return keyword == '&';
        }

        /// <summary>The guid recorded for uid, "" when there is none.</summary>
        public string GetGuid(long luid)
        {
            // Returns the guid of the first matching entry. A null list, an unknown uid and a
            // stored null guid all reach the "" fallback.
            LocalDoLaunchItem item = vDoLaunchList?.Find(it => it.lUid == luid);
            return item?.sGuid ?? "";
        }

        /// <summary>The stored form (Settings.DoLaunch): Base64 of the Jce serialization.</summary>
        public string ToBase64()
        {
            // Serializes the whole list under tag 0 through WriteTo, then encodes the bytes so
            // they fit in a string setting.
            JceOutputStream _os = new JceOutputStream();
            WriteTo(_os);
            return System.Convert.ToBase64String(_os.toByteArray());
        }

        /// <summary>
        /// Inverse of ToBase64: decodes the string and fills a new record through ReadFrom. Invalid
        /// Base64 makes Convert.FromBase64String throw FormatException before any record is built.
        /// </summary>
        public static LocalDolaunchRecord FromBase64(string str)
        {
            LocalDolaunchRecord record = new LocalDolaunchRecord();
            record.ReadFrom(new JceInputStream(System.Convert.FromBase64String(str)));
            return record;
        }

        public override void ReadFrom(JceInputStream _is)
        {
            // Reads the whole list under tag 0, the same tag WriteTo uses.
            this.vDoLaunchList = (List<LocalDoLaunchItem>)_is.Read<List<LocalDoLaunchItem>>(vDoLaunchList, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.vDoLaunchList, 0);
        }
    }

    /// <summary>
    /// Game entry with an id, a name and a composed sTypeFrame string.
    /// </summary>
    public class LocalGameItem : JceStruct
    {
        public LocalGameItem()
        {
        }

        /// <summary>
        /// Builds sTypeFrame by appending the id, "#" and the name to the given prefix: ("p", 5,
        /// "abc") yields "p5#abc".
        /// </summary>
        public LocalGameItem(int id, string name, string typeFrame)
        {
            this.iGameId = id;
            this.sGameName = name;
            this.sTypeFrame = typeFrame + id.ToString() + "#" + name;
        }

        public int iGameId { get; set; }

        public string sGameName { get; set; }

        public string sTypeFrame { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            this.iGameId = _is.Read(this.iGameId, 0, false);
            this.sGameName = _is.Read(this.sGameName, 1, false);
            this.sTypeFrame = _is.Read(this.sTypeFrame, 2, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.iGameId, 0);
            _os.Write(this.sGameName, 1, false);
            _os.Write(this.sTypeFrame, 2, false);
        }
    }

    /// <summary>
    /// Container for a list of LocalGameItem written under tag 0. It has no access modifier, so
    /// unlike most types here it is internal to the assembly.
    /// </summary>
    class LocalGameItemList : JceStruct
    {
        public LocalGameItemList()
        {
        }

        public List<LocalGameItem> vGameItems { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            this.vGameItems = (List<LocalGameItem>)_is.Read<List<LocalGameItem>>(this.vGameItems, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.vGameItems, 0);

        }
    }

    /// <summary>
    /// 历史记录列表
    /// </summary>
    public class LocalRecordItem : JceStruct
    {
        public LocalRecordItem()
        {
        }

        /// <summary>
        /// 主播Id
        /// </summary>
        public long lUid { set; get; }

        /// <summary>
        /// 频道Id
        /// </summary>
        public long lTid { set; get; }

        /// <summary>
        /// 子频道Id
        /// </summary>
        public long lSid { set; get; }

        /// <summary>
        /// 主播名
        /// </summary>
        public string sPresenter { set; get; }

        /// <summary>
        /// 直播标题
        /// </summary>
        public string sLiveDesc { set; get; }

        /// <summary>
        /// 游戏名
        /// </summary>
        public string sGameName { set; get; }

        /// <summary>
        /// 头部图片
        /// </summary>
        public string sIconUri { set; get; }

        /// <summary>
        /// Reads the seven fields under tags 0 to 6 in declaration order. WriteTo uses the same
        /// tags, so a new field needs a new tag in both methods.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            this.lUid = _is.Read(this.lUid, 0, false);
            this.lTid = _is.Read(this.lTid, 1, false);
            this.lSid = _is.Read(this.lSid, 2, false);
            this.sPresenter = _is.Read(this.sPresenter, 3, false);
            this.sLiveDesc = _is.Read(this.sLiveDesc, 4, false);
            this.sGameName = _is.Read(this.sGameName, 5, false);
            this.sIconUri = _is.Read(this.sIconUri, 6, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.lUid, 0);
            _os.Write(this.lTid, 1);
            _os.Write(this.lSid, 2);
            _os.Write(this.sPresenter, 3, false);
            _os.Write(this.sLiveDesc, 4, false);
            _os.Write(this.sGameName, 5, false);
            _os.Write(this.sIconUri, 6, false);
        }
    }

    /// <summary>
    /// One day of history: a date string plus the records viewed that day. They are held in an
    /// ObservableCollection so that bound views can follow changes.
    /// </summary>
    public class LocalRecordDay : JceStruct
    {
        public LocalRecordDay()
        {
        }

        public string sDate { set; get; }

        public ObservableCollection<LocalRecordItem> vItems { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            this.sDate = _is.Read(this.sDate, 0, false);
            this.vItems = (ObservableCollection<LocalRecordItem>)_is.Read<ObservableCollection<LocalRecordItem>>(this.vItems, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.sDate, 0, false);
            _os.Write(this.vItems, 1);
        }
    }

    /// <summary>
    /// History of one uid, split into days.
    /// </summary>
    public class LocalRecordUser : JceStruct
    {
        public LocalRecordUser()
        {
        }

        public long uid { get; set; }

        public ObservableCollection<LocalRecordDay> vDays { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            this.uid = _is.Read(this.uid, 0, false);
            this.vDays = (ObservableCollection<LocalRecordDay>)_is.Read<ObservableCollection<LocalRecordDay>>(this.vDays, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.uid, 0);
            _os.Write(this.vDays, 1);
        }
    }

    /// <summary>
    /// Root of the history tree: users, each with days, each with LocalRecordItem entries, all
    /// serialized from this root under tag 0.
    /// </summary>
    public class LocalHistoryRecord : JceStruct
    {
        public LocalHistoryRecord()
        {
        }

        public ObservableCollection<LocalRecordUser> vRecords { get; set; }
        public override void ReadFrom(JceInputStream _is)
        {
            this.vRecords = (ObservableCollection<LocalRecordUser>)_is.Read<ObservableCollection<LocalRecordUser>>(this.vRecords, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.vRecords, 0);
        }
    }

    /// <summary>
    /// Stored search terms, kept as a plain string collection under tag 0.
    /// </summary>
    public class LocalSearchRecord : JceStruct
    {
        public LocalSearchRecord()
        {
        }

        public ObservableCollection<string> vSearch { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            this.vSearch = (ObservableCollection<string>)_is.Read<ObservableCollection<string>>(this.vSearch, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.vSearch, 0);
        }
    }
    /// <summary>
    /// Two integer modes stored as public fields, both 0 until set or read, serialized under tags 0
    /// and 1.
    /// </summary>
    class LocalSettingItem : JceStruct
    {
        public int MinShowMode = 0;
        public int CloseShowMode = 0;

        public override void ReadFrom(JceInputStream _is)
        {
            this.MinShowMode = _is.Read(this.MinShowMode, 0, false);
            this.CloseShowMode = _is.Read(this.CloseShowMode, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(this.MinShowMode, 0);
            _os.Write(this.CloseShowMode, 1);
        }
    }
}
