/*
 * Keeps the watch history of every user who signs in and exposes the current user's part of it for
 * binding. The whole LocalHistoryRecord is restored from a Base64 Jce string in application
 * settings on a worker thread, then applied on the UI thread. Each LocalRecordItem sent through
 * the Messenger is filed under today's date for CurUid, newest first, with at most 6 days and 15
 * items per day. After every change CurUserHistoryList and vHoverList are rebuilt and the record
 * is written back. Login and logout events switch CurUid and rebuild both views.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using DaldeVio.LocalProtocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Wup.Jce;

namespace DaldeVio.Audience.SubHistory
{
    public class HistoryViewModel : ViewModelBase
    {
        private static HistoryViewModel _instance;

        /// <summary>
        /// Creates the instance on the first call and returns it afterwards. Every instance,
        /// including one made through the public constructor, subscribes to the Messenger and to
        /// the login events.
        /// </summary>
        public static HistoryViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new HistoryViewModel();
            }
            return _instance;
        }

        #region 属性
        //所有用户的历史记录数据
        private LocalHistoryRecord _vHistoryRecord = new LocalHistoryRecord();
        /// <summary>
        /// Replacing the whole record raises a change notification through Set. Changes inside it
        /// reach CurUserHistoryList and vHoverList only when the Refresh methods run.
        /// </summary>
        public LocalHistoryRecord vHistoryRecord
        {
            get
            {
                return _vHistoryRecord;
            }
            set
            {
                Set(ref _vHistoryRecord, value);
            }
        }

        //当前用户uid，在登录成功时设置，登录退出时设置为0
        public long CurUid { get; set; }

        /// <summary>
        /// Refers to the current user's own vDays collection, not a copy. It is null when that user
        /// has no record.
        /// </summary>
        private ObservableCollection<LocalRecordDay> _curUserHistoryList = new ObservableCollection<LocalRecordDay>();
        //当前用户的历史记录列表
        public ObservableCollection<LocalRecordDay> CurUserHistoryList 
        {
            get
            {
                return _curUserHistoryList;
            }
            set
            {
                Set(ref _curUserHistoryList, value);
            }
        }

        /// <summary>
        /// Holds at most 6 items, each with a distinct presenter lUid, and is rebuilt by
        /// RefreshHoverList.
        /// </summary>
        private ObservableCollection<LocalRecordItem> _vHoverList = new ObservableCollection<LocalRecordItem>();
        //最近观看的项列表
        public ObservableCollection<LocalRecordItem> vHoverList 
        {
            get
            {
                return _vHoverList;
            }
            set
            {
                Set(ref _vHoverList, value);
            }
        }
        #endregion

        public HistoryViewModel()
        {
            //自动加载本地历史记录
            _InitHistoryRecord();
            // Both handlers move their work to the UI thread before touching CurUid and the bound
            // views.
            CenterUtility.EventLoginSucceed += OnEventLoginSucceed;
            CenterUtility.EventLoginOut += OnEventLoginOut;
            Messenger.Default.Register<LocalRecordItem>(this, LivingItem => 
            {
                try
                {
                    // An item with a zero lUid, lTid or lSid is ignored, and nothing is saved.
                    if(LivingItem == null || LivingItem.lUid == 0 || LivingItem.lTid == 0 || LivingItem.lSid == 0 || vHistoryRecord == null)
                    {
                        return;
                    }

                    // Lookups and every change to the collections run on the UI thread, in order,
                    // because those collections are bound.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        var record = LivingItem;
                        if (record == null)
                        {
                            return;
                        }
                        // The item is filed under the signed-in CurUid, not under its own lUid,
                        // which FindRecordByPresenterUid treats as the presenter. With CurUid 0
                        // the item goes to a record for uid 0.
                        int UserIndex = FindRecordByUId();
                        // Days are matched by this exact long-date string in the current culture,
                        // so every item of one calendar day shares one entry.
                        var Today = DateTime.Now.ToString("D");
                        //如果没有这个用户的历史记录
                        if (UserIndex == -1)
                        {
                            // This is the first item for this user: a new user record is made
                            // holding one day with just this item.
                            LocalRecordUser UserRecord = new LocalRecordUser();
                            UserRecord.uid = CurUid;
                            UserRecord.vDays = new ObservableCollection<LocalRecordDay>();

                            LocalRecordDay DayRecord = new LocalRecordDay();
                            DayRecord.sDate = Today;
                            DayRecord.vItems = new ObservableCollection<LocalRecordItem>();
                            DayRecord.vItems.Add(record);
                            UserRecord.vDays.Add(DayRecord);

                            if (vHistoryRecord.vRecords == null)
                            {
                                vHistoryRecord.vRecords = new ObservableCollection<LocalRecordUser>();
                            }
                            if (vHoverList == null)
                            {
                                vHoverList = new ObservableCollection<LocalRecordItem>();
                            }
                            vHistoryRecord.vRecords.Add(UserRecord);
                            RefreshCurUserRecord();
                            RefreshHoverList();
                            SaveHistoryRecord();
                        }
                        else
                        {
                            //如果用户列表中查找不到这个天
                            int iDay = FindRecordByDate(UserIndex, Today);
                            if (iDay == -1)
                            {
                                LocalRecordDay DayRecord = new LocalRecordDay();
                                DayRecord.sDate = Today;
                                DayRecord.vItems = new ObservableCollection<LocalRecordItem>();
                                DayRecord.vItems.Add(record);
                                if (vHistoryRecord.vRecords[UserIndex].vDays == null)
                                {
                                    vHistoryRecord.vRecords[UserIndex].vDays = new ObservableCollection<LocalRecordDay>();
                                }
                                // New days go in at index 0, so index 5 is the oldest. When 6 days
                                // are stored, index 5 is dropped before the insert, and the count
                                // stays at 6.
                                if (vHistoryRecord.vRecords[UserIndex].vDays.Count >= 6)
                                {
                                    vHistoryRecord.vRecords[UserIndex].vDays.RemoveAt(5);
                                }
                                vHistoryRecord.vRecords[UserIndex].vDays.Insert(0, DayRecord);
                                RefreshCurUserRecord();
                                RefreshHoverList();
                                SaveHistoryRecord();
                            }
                            else
                            {
                                //查找当天记录中这个主播的位置，已存在则移到最前
                                int iUidIndex = FindRecordByPresenterUid(UserIndex, iDay, record.lUid);
                                // Removing the presenter's earlier entry before inserting at the
                                // front keeps one entry per presenter per day, now marked as the
                                // most recent.
                                if (iUidIndex != -1)
                                {
                                    vHistoryRecord.vRecords[UserIndex].vDays[iDay].vItems.RemoveAt(iUidIndex);
                                }
                                // Caps a day at 15 items by dropping the last, oldest one.
                                // Example: 15 items without this presenter drop to 14, then return
                                // to 15 after the insert. If the presenter was already there, the
                                // removal above has already left 14, so nothing more is dropped.
                                if (vHistoryRecord.vRecords[UserIndex].vDays[iDay].vItems.Count >= 15)
                                {
                                    vHistoryRecord.vRecords[UserIndex].vDays[iDay].vItems.RemoveAt(vHistoryRecord.vRecords[UserIndex].vDays[iDay].vItems.Count - 1);
                                }
                                vHistoryRecord.vRecords[UserIndex].vDays[iDay].vItems.Insert(0, record);

                                RefreshCurUserRecord();
                                RefreshHoverList();
                                SaveHistoryRecord();
                            }
                        }
                    });
                }
                catch
                { }
            });
        }
        //加载本地历史记录
        void _InitHistoryRecord()
        {
            try
            {
                var strTemp = Properties.Settings.Default.HistoryRecord;
                // A null setting throws here. Like any other error raised before the task starts,
                // it lands in the catch that clears the saved string.
                if (strTemp.Length > 0)
                {
                    // Decoding runs on a worker thread. Exceptions thrown inside the task do not
                    // reach the surrounding catch, so a string that fails to decode leaves both
                    // the setting and the current record unchanged.
                    Task.Run(() =>
                    {
                        var historyRecord = new LocalHistoryRecord();

                        var strTemp2 = Convert.FromBase64String(strTemp);
                        JceInputStream _is = new JceInputStream(strTemp2);
                        historyRecord.ReadFrom(_is);

                        // A decoded record with no users is discarded. This keeps the empty record
                        // from field initialization, or any record already built from messages.
                        if (historyRecord != null && historyRecord.vRecords != null && historyRecord.vRecords.Count > 0)
                        {
                            // The bound property and both views are changed only on the UI thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                vHistoryRecord = historyRecord;
                                RefreshHoverList();
                                RefreshCurUserRecord();
                            });
                        }
                    });
                }
            }
            catch
            {
                Properties.Settings.Default.HistoryRecord = "";
                Properties.Settings.Default.Save();
            }
        }
        //将历史记录序列化之后保存在本地
        public void SaveHistoryRecord()
        {
            try
            {
                // Serialization and Base64 encoding run on a worker thread. The encoded string is
                // assigned to the setting, but Save is not called here, unlike the reset path in
                // _InitHistoryRecord.
                Task.Run(() =>
                {
                    JceOutputStream _os = new JceOutputStream();
                    vHistoryRecord.WriteTo(_os);
                    _os.toByteArray();
                    string s = Convert.ToBase64String(_os.toByteArray());
                    Properties.Settings.Default.HistoryRecord = s;
                });
            }
            catch
            {
                Properties.Settings.Default.HistoryRecord = "";
            }
        }
        //登录时记录当前用户uid
        void OnEventLoginSucceed(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // CurUid is read from LoginServer when this runs on the UI thread, and then
                    // both views are rebuilt for that user.
                    CurUid = CenterUtility.LoginServer.lUid;
                    RefreshCurUserRecord();
                    RefreshHoverList();
                });
            }
            catch
            { }
        }
        //登出时记录当前用户id为0
        void OnEventLoginOut(object sender, object e)
        {
            try
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Uid 0 stands for the logged-out state. The views then show whatever is filed
                    // under 0, which is also where items received while logged out are stored.
                    CurUid = 0;
                    RefreshCurUserRecord();
                    RefreshHoverList();
                });
            }
            catch
            { }
        }
        //查找uid对应历史记录
        private int FindRecordByUId()
        {
            try
            {
                // Scans linearly for the first record whose uid equals CurUid. It returns -1 when
                // there is none or when vRecords is null.
                if(vHistoryRecord.vRecords == null)
                {
                    return -1;
                }
                for (int i = 0; i < vHistoryRecord.vRecords.Count; i++)
                {
                    if (CurUid == vHistoryRecord.vRecords[i].uid)
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            { }
            return -1;
        }
        //查找历史记录的的日期
        private int FindRecordByDate(int UserIndex, string date)
        {
            try
            {
                // An out-of-range UserIndex or a missing list gives -1 instead of an exception.
                if (vHistoryRecord.vRecords == null || UserIndex >= vHistoryRecord.vRecords.Count || UserIndex < 0 || vHistoryRecord.vRecords[UserIndex].vDays == null)
                {
                    return -1;
                }
                for (int i = 0; i < vHistoryRecord.vRecords[UserIndex].vDays.Count; i++)
                {
                    // Returns the first day whose sDate equals the given string exactly.
                    if (date.Equals(vHistoryRecord.vRecords[UserIndex].vDays[i].sDate))
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            { }
            return -1;
        }
        //查找某天的历史记录的主播uid
        private int FindRecordByPresenterUid(int UserIndex, int DayIndex, long PresenterUid)
        {
            try
            {
                if (vHistoryRecord.vRecords == null || UserIndex >= vHistoryRecord.vRecords.Count || UserIndex < 0 || DayIndex >= vHistoryRecord.vRecords[UserIndex].vDays.Count || DayIndex < 0 || vHistoryRecord.vRecords[UserIndex].vDays[DayIndex].vItems == null)
                {
                    return -1;
                }
                // Returns the index of the presenter's item within that day, or -1. Errors raised
                // by the checks above are caught and also give -1.
                for (int i = 0; i < vHistoryRecord.vRecords[UserIndex].vDays[DayIndex].vItems.Count; i++)
                {
                    if (PresenterUid == vHistoryRecord.vRecords[UserIndex].vDays[DayIndex].vItems[i].lUid)
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return -1;
        }
        private void RefreshCurUserRecord()
        {
            try
            {
                // The list is set to null first, so a CurUid with no record gives null rather than
                // the previous user's days.
                CurUserHistoryList = null;
                if (vHistoryRecord == null || vHistoryRecord.vRecords == null)
                {
                    return;
                }
                foreach (var record in vHistoryRecord.vRecords)
                {
                    if (record.uid == CurUid)
                    {
                        // Shares the vDays collection itself, so later inserts and removals on it
                        // show in the bound list directly.
                        CurUserHistoryList = record.vDays;
                        break;
                    }
                }
            }
            catch (Exception ex)
            { }
        }
        private void RefreshHoverList()
        {
            try
            {
                // The old list is cleared before the new one is built, so any binding still
                // holding it sees it empty even if building fails.
                vHoverList.Clear();
                if (vHistoryRecord == null || vHistoryRecord.vRecords == null)
                {
                    return;
                }
                // Walks the current user's days in stored order, newest first, and each day's
                // items in order. It keeps the first item for each presenter lUid until 6 are
                // found. Example: day 0 holds A, B and day 1 holds B, C, D, E, F, G; the result is
                // A, B, C, D, E, F.
                ObservableCollection<LocalRecordItem> ndHoverList = new ObservableCollection<LocalRecordItem>();
                foreach (var record in vHistoryRecord.vRecords)
                {
                    if (record.uid == CurUid)
                    {
                        if (record.vDays == null)
                        {
                            // Leaves the loop over users, so the new list stays empty.
                            break;
                        }
                        foreach (var day in record.vDays)
                        {
                            foreach (var rec in day.vItems)
                            {
                                //如果不在列表则添加进列表
                                if (!ItemIsExistInHoverList(ndHoverList, rec.lUid))
                                {
                                    ndHoverList.Add(rec);
                                }
                                //与UI绑定，添加太多的话会卡
                                if (ndHoverList.Count >= 6)
                                {
                                    break;
                                }
                            }
                            if (ndHoverList.Count >= 6)
                            {
                                break;
                            }
                        }
                    }
                }
                // Assigning a new collection raises a property change notification, which filling
                // the cleared one would not.
                vHoverList = ndHoverList;
            }
            catch (Exception ex)
            { }
        }
        private bool ItemIsExistInHoverList(ObservableCollection<LocalRecordItem> collection, long uid)
        {
            foreach (var item in collection)
            {
                if (item.lUid == uid)
                {
                    return true;
                }
            }
            return false;
        }
        //删除某天的历史记录
        public void DeleteRecordByDate(string date)
        {
            try
            {
                if (vHistoryRecord == null || vHistoryRecord.vRecords == null)
                {
                    return;
                }
                foreach (var record in vHistoryRecord.vRecords)
                {
                    if (record.uid == CurUid)
                    {
                        if (record.vDays == null)
                        {
                            break;
                        }
                        foreach (var day in record.vDays)
                        {
                            // The current user's day whose sDate matches exactly is removed, then
                            // both views are rebuilt and the record is saved.
                            if (day.sDate == date)
                            {
                                record.vDays.Remove(day);
                                RefreshCurUserRecord();
                                RefreshHoverList();
                                SaveHistoryRecord();
                                // Leaving right after Remove is required, because resuming a
                                // foreach over a collection that has just changed throws.
                                break;
                            }
                        }
                    }
                }
            }
            catch
            { }
        }
    }
}
