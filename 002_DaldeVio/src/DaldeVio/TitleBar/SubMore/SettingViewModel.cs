/*
 * Keeps the local settings as one LocalSettingItem, stored in Settings.Default.SettingOption as
 * Base64 of its Jce serialisation. Until Init completes, SettingItems is a fresh default object.
 * SaveSettingItems writes the current object back in the background. The mouse and focus flags are
 * shared state for the settings popup's hide logic.
 */
using DaldeVio.LocalProtocol;
using DaldeVio.Properties;
using System;
using System.Threading.Tasks;
using TTelriTia = RenriTro.Protocol.TELRITIA;
using Wup.Jce;
using GalaSoft.MvvmLight;

namespace DaldeVio.TitleBar.SubMore
{
    class SettingViewModel : ViewModelBase
    {
        static private SettingViewModel _instance;

        /// <summary>
        /// The constructor is private, so this is the only way to get the object; it is created on
        /// the first call.
        /// </summary>
        static public SettingViewModel Instance()
        {
            if (null == _instance)
            {
                _instance = new SettingViewModel();
            }
            return _instance;
        }

        private SettingViewModel()
        {
        }
        LocalSettingItem _settingItems = new LocalSettingItem();

        public async Task Init()
        {
            try
            {
                await Task.Run(() =>
                {
                    string sItems = Settings.Default.SettingOption;
                    // An empty stored string keeps the default object. A malformed one throws in
                    // FromBase64String or ReadFrom, and that exception is swallowed at the await.
                    if (sItems.Length > 0)
                    {
                        JceInputStream input = new JceInputStream(Convert.FromBase64String(sItems));
                        LocalSettingItem items = new LocalSettingItem();
                        items.ReadFrom(input);
                        // Assigned through the property so PropertyChanged is raised, here from a
                        // thread-pool thread.
                        SettingItems = items;
                    }
                });
            }
            catch
            {
            }
        }

        public void SaveSettingItems()
        {
            try
            {
                if (SettingItems == null)
                {
                    return;
                }

                // Not awaited, so the caller returns before the save finishes. This catch does not
                // see exceptions inside the task, and SettingItems is read when the task runs.
                Task.Run(() =>
                {
                    JceOutputStream output = new JceOutputStream();
                    SettingItems.WriteTo(output);
                    output.toByteArray();
                    string sItems = Convert.ToBase64String(output.toByteArray());

                    Settings.Default.SettingOption = sItems;
                    Settings.Default.Save();
                });
            }
            catch
            {
            }
        }
        #region Property
        public LocalSettingItem SettingItems
        {
            get { return _settingItems; }
            set
            {
                Set("SettingItems", ref _settingItems, value);
            }
        }

        public bool MouseInSettingWnd { get; set; }
        public bool MouseInSettingBtn { get; set; }
        public bool SettingWndFocused { get; set; }
        #endregion
    }
}
