/*
 * Defines the locally saved records as Jce structs: viewing history nested as LocalHistoryRecord,
 * a list of LocalRecordDay, each a date string with a list of LocalRecordItem; a list of search
 * strings; and two display-mode settings. Each type writes its fields under fixed numeric tags and
 * reads them back from the same tags as optional, passing the current value as the default. The
 * history lists are ObservableCollection, so bound views can observe changes made after loading.
 */
using System.Collections.ObjectModel;
using Wup.Jce;

namespace DaldeVio.LocalProtocol
{
    //本地保存的视频播放记录包
    public class LocalRecordItem:JceStruct
    {
        public long lUid { get; set; }
        public long lTid { get; set; }
        public long lSid { get; set; }
        public string sPresenter { get; set; }
        public string sLiveDesc { get; set; }
        public string sGameName { get; set; }
        public string sIconUri { get; set; }

        /// <summary>
        /// Tags 0 through 6 follow property order; changing a tag here without the matching change
        /// in WriteTo breaks reading of data already saved.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            lUid = _is.Read(lUid, 0, false);
            lTid = _is.Read(lTid, 1, false);
            lSid = _is.Read(lSid, 2, false);
            sPresenter = _is.Read(sPresenter, 3, false);
            sLiveDesc = _is.Read(sLiveDesc, 4, false);
            sGameName = _is.Read(sGameName, 5, false);
            sIconUri = _is.Read(sIconUri, 6, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(lUid, 0);
            _os.Write(lTid, 1);
            _os.Write(lSid, 2);
            _os.Write(sPresenter, 3, false);
            _os.Write(sLiveDesc, 4, false);
            _os.Write(sGameName, 5, false);
            _os.Write(sIconUri, 6, false);
        }
    }

    public class LocalRecordDay : JceStruct
    {
        public string sDate { get; set; }
        public ObservableCollection<LocalRecordItem> vDays { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            sDate = _is.Read(sDate, 0, false);
            // Both day fields are optional on read; vDays starts null on a new object and can
            // remain null after reading, so consumers check it before use.
            vDays = (ObservableCollection<LocalRecordItem>)_is.Read<ObservableCollection<LocalRecordItem>>(vDays, 1, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(sDate, 0, false);
            _os.Write(vDays, 1);
        }
    }

    public class LocalHistoryRecord : JceStruct
    {
        public ObservableCollection<LocalRecordDay> vRecords { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            vRecords = (ObservableCollection<LocalRecordDay>)_is.Read<ObservableCollection<LocalRecordDay>>(vRecords, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vRecords, 0);
        }
    }

    public class LocalSearchRecord : JceStruct
    {
        public ObservableCollection<string> vSearch { get; set; }

        public override void ReadFrom(JceInputStream _is)
        {
            // All search strings are stored as one list under tag 0.
            vSearch = (ObservableCollection<string>)_is.Read<ObservableCollection<string>>(vSearch, 0, false);
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(vSearch, 0);
        }
    }


    //存储系统设置的字段
    internal class LocalSettingItem : JceStruct
    {
        public int MinShowMode;
        public int CloseShowMode; //0 缩回托盘 1退出程序 2下次启动是否弹窗
        /// <summary>
        /// MinShowMode is tag 0 and CloseShowMode tag 1, in both directions.
        /// </summary>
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
