/*
 * Keeps one shared view model holding the settings record, which is stored in the application
 * settings as Base64 text of Jce-encoded bytes. Instance() creates the object on its first call.
 * Init() decodes the stored text on a worker thread and replaces SettingItems. SaveSettingItems()
 * encodes the current record back and saves it. Until Init finishes, SettingItems is the empty
 * record created with the object.
 */
using GalaSoft.MvvmLight;
using DaldeVio.LocalProtocol;
using DaldeVio.Properties;
using System;
using System.Threading.Tasks;
using Wup.Jce;

namespace DaldeVio.TitleBar.SubMore
{
    class SettingViewModel : ViewModelBase
    {
        static SettingViewModel _instance;

        public static SettingViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new SettingViewModel();
            }
            return _instance;
        }

        LocalSettingItem _settingItems = new LocalSettingItem();
        private SettingViewModel()
        {
        }

        public async Task Init()
        {
            try
            {
                await Task.Run(() =>
                {
                    string sRawData = Settings.Default.SettingOption;
                    // An empty stored string skips decoding and keeps the current record.
                    if (sRawData.Length > 0)
                    {
                        JceInputStream inputStream = new JceInputStream(Convert.FromBase64String(sRawData));
                        LocalSettingItem settingitem = new LocalSettingItem();
                        settingitem.ReadFrom(inputStream);
                        // The record is assigned only after ReadFrom finishes, so bad Base64 or a
                        // decoding error is caught and ignored below, leaving the previous record
                        // in place.
                        this.SettingItems = settingitem;
                    }
                });

            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the task that writes and saves the record (callers need not wait for it).
        /// </summary>
        public Task SaveSettingItems()
        {
            try
            {
                if (SettingItems == null)
                {
                    return Task.CompletedTask;
                }

                // Errors thrown inside this task are not caught by the surrounding try; they show
                // up only on the returned task.
                return Task.Run(() =>
                {
                    JceOutputStream stream_obj = new JceOutputStream();
                    SettingItems.WriteTo(stream_obj);
                    byte[] data = stream_obj.toByteArray();
                    string sRawData = Convert.ToBase64String(data);
                    Settings.Default.SettingOption = sRawData;
                    Settings.Default.Save();
                });

            }
            catch
            {
                return Task.CompletedTask;
            }
        }

        public LocalSettingItem SettingItems
        {
            get
            {
                return _settingItems;
            }
            set
            {
                // Set assigns the value and raises a change notification for SettingItems only
                // when the new value differs.
                Set(() => SettingItems, ref _settingItems, value);
            }
        }

        public bool MouseInSettingWnd { get; set; } = false;
        public bool MouseInSettingBtn { get; set; } = false;
        public bool SettingWndFocused { get; set; } = false;
    }
}
