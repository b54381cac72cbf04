/*
 * Keeps a persisted history of watched streams, grouped by day, in the application settings. The
 * single instance listens for play-video messages, turns each into a record, merges it into
 * today's group and writes the whole history back as a Base64 JCE blob. On construction it loads
 * the saved blob, and it watches the settings so that any change to the stored history raises a
 * one-shot refresh flag that the UI can poll.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Zenterix.Properties;
using ZentaRa.Local;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wup.Jce;

namespace Zenterix.ViewModel
{
    public class LocalSaveViewModel : ViewModelBase
    {
        /// <summary>
        /// Created on the first call to Instance and then shared for the rest of the process.
        /// </summary>
        static LocalSaveViewModel _instance;
        /// <summary>
        /// Backing flag for bRefreshUi; set by the settings watcher and cleared when read.
        /// </summary>
        bool _bRefreshUI = false;
        HistoryRecord _vHistoryRecord;

        /// <summary>
        /// Returns the shared instance, building it (and so loading the saved history and
        /// registering listeners) on first use.
        /// </summary>
        public static LocalSaveViewModel Instance()
        {
            return _instance ?? (_instance = new LocalSaveViewModel());
        }
        private LocalSaveViewModel()
        {
            // Loads the saved history before the listeners are attached, so the first saved
            // history is already in place when messages start arriving.
            _init();
            Messenger.Default.Register<PlayVideoMessage>(this, OnPalyViewMessage);
            Settings.Default.PropertyChanged += Default_PropertyChanged;

        }

        public bool bRefreshUi
        {
            // Read-and-clear: once set, the first read returns true and resets the flag, so a
            // later read returns false until the history changes again.
            get
            {
                if (!_bRefreshUI)
                {
                    return _bRefreshUI;
                }
                bool bRefresh = _bRefreshUI;
                _bRefreshUI = false;
                return bRefresh;
            }
            set
            {
                _bRefreshUI = value;
            }
        }

        void OnPalyViewMessage(PlayVideoMessage obj)
        {
            // A message with a zero channel id on either level is ignored and never recorded.
            if (obj.SubSid == 0 || obj.TopSid == 0)
            {
                return;
            }

            try
            {
                // The record is merged and saved on a thread-pool task, so serialising and
                // Settings.Save run off the thread that sent the message.
                System.Threading.Tasks.Task.Run(() =>
                {
                    this.InsertRecord(obj);
                }
                  );
            }
            catch
            {

            }

        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fires whenever the HistoryRecord setting is assigned, including by the save in
            // _updateRecord, so every recorded play raises the refresh flag.
            if (e != null && e.PropertyName == "HistoryRecord")
            {
                bRefreshUi = true;
            }
        }

        private void _init()
        {
            string strHistoryRecord = Settings.Default.HistoryRecord;
            // An empty setting means there is no history yet, and vHistoryRecord stays null until
            // the first record creates it.
            if (strHistoryRecord.Length > 0)
            {
                try
                {
                    JceInputStream jis = new JceInputStream(System.Convert.FromBase64String(strHistoryRecord));
                    var hr = new HistoryRecord();
                    hr.ReadFrom(jis);
                    this.vHistoryRecord = hr;
                }
                catch
                {
                    // A blob that cannot be decoded is wiped and saved as empty, so the same
                    // failure does not repeat on the next start.
                    Settings.Default.HistoryRecord = "";
                    Settings.Default.Save();
                }
            }
        }
        public HistoryRecord vHistoryRecord
        {
            get { return _vHistoryRecord; }
            set { Set(ref _vHistoryRecord, value); }
        }

        void _updateRecord(RecordItem record)
        {
            if (vHistoryRecord == null)
            {
                vHistoryRecord = new HistoryRecord();
            }
            if (vHistoryRecord.vRecords == null)
            {
                vHistoryRecord.vRecords = new List<DayRecord>();
            }

            // Days are keyed by the long-date string of the current culture, so a culture change
            // makes an earlier day's key fail to match.
            string strToday = System.DateTime.Now.ToString("D");
            int nIndex = -1;
            try
            {
                for (int i = 0; i < vHistoryRecord.vRecords.Count; i++)
                {
                    if (strToday.Equals(vHistoryRecord.vRecords[i].sDate))
                    {
                        nIndex = i;
                        break;
                    }
                }
                // Today's group is missing: a new one holding only this record is put at the
                // front, so groups run newest first.
                if (nIndex == -1)//没找到
                {
                    DayRecord day = new DayRecord();
                    day.sDate = strToday;
                    day.vDays = new List<RecordItem>();
                    day.vDays.Add(record);
                    vHistoryRecord.vRecords.Insert(0, day);

                }
                else//找到
                {
                    if (vHistoryRecord.vRecords[nIndex].vDays != null)
                    {
                        for (int i = 0; i < vHistoryRecord.vRecords[nIndex].vDays.Count; i++)
                        {
                            // Any earlier entry for the same user id is removed, so a streamer
                            // appears at most once per day, at the top.
                            if (vHistoryRecord.vRecords[nIndex].vDays[i].lUid == record.lUid)
                            {
                                vHistoryRecord.vRecords[nIndex].vDays.RemoveAt(i);
                                break;
                            }

                        }

                        // Trims the oldest entry before inserting. For example, 6 entries → 5 →
                        // insert → 6, and 5 entries are not trimmed → insert → 6, so a day holds
                        // at most six.
                        if (vHistoryRecord.vRecords[nIndex].vDays.Count > 5)
                        {
                            vHistoryRecord.vRecords[nIndex].vDays.RemoveAt(vHistoryRecord.vRecords[nIndex].vDays.Count - 1);
                        }


                        // If today's group has a null list, the record is not added, but the
                        // history is still saved below.
                        vHistoryRecord.vRecords[nIndex].vDays.Insert(0, record);
                    }




                }


                // The whole history is serialised again on each play and stored as Base64, the
                // format _init reads back.
                JceOutputStream jo = new JceOutputStream();
                vHistoryRecord.WriteTo(jo);
                string configIndata = System.Convert.ToBase64String(jo.toByteArray());
                Settings.Default.HistoryRecord = configIndata;
                Settings.Default.Save();



            }
            catch
            {

            }

        }
        /// <summary>
        /// Copies the message fields into a RecordItem and merges it into today's history.
        /// </summary>
        public void InsertRecord(PlayVideoMessage info)
        {
            RecordItem item = new RecordItem();
            item.lUid = info.Uid;
            item.lTid = info.TopSid;
            item.lSid = info.SubSid;
            item.sNick = info.Nick;
            item.sGameName = info.GameName;
            item.lAttendeeCount = info.lAttendeeCount;

            item.sAvarUri = info.sAvarUri;
            item.sLiveDesc = info.sLiveDesc;
            item.sVideoUri = info.sVideoUri;
            item.iGameId = info.GameId;

            _updateRecord(item);

        }

    }
}
