/*
 * Shared window-level view model that keeps login, anchor, live-room, navigation and chat flags,
 * the current window mode, and the list of recently used categories. On construction it hooks the
 * settings object so every setting change is saved at once. It then restores the category list
 * from a Base64 Jce blob in the UsedClassList setting, falling back to seven built-in entries, and
 * SaveUsedList writes the list back the same way. FullScreen and FullVedio treat IsVideoFull and
 * IsScreenFull as four states that drive iWinMode, chat visibility and the window states of
 * MainWin and ContentWin, which must be assigned first.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Wup.Jce;

namespace DaldeVio.ViewModel
{
    public class MainViewModel:ViewModelBase
    {
        private static MainViewModel _instance = null;
        /// <summary>
        /// Values are stored as int in iWinMode, so bindings compare against 0, 1 and 2.
        /// </summary>
        public enum WinMode
        {
            Normal=0,
            FullVedio=1,
            FullScreen=2,
        }
        private bool _bLogin = false;
        private bool _bAnchorMode = false;
        private bool _bLiveRoom = false;

        private int _iWinMode = (int)WinMode.Normal;
        private bool _bFullAvCtrlVisible = false;
        /// <summary>
        /// Adding to the collection updates bound lists in place; replacing the whole collection
        /// goes through the property setter instead.
        /// </summary>
        private ObservableCollection<DaldeVio.LocalProtocol.LocalGameItem> _vUsedClass = new ObservableCollection<LocalProtocol.LocalGameItem>();
        public ObservableCollection<DaldeVio.LocalProtocol.LocalGameItem> vUsedClass
        {
            get { return _vUsedClass; }
            set { Set<ObservableCollection<DaldeVio.LocalProtocol.LocalGameItem>>("vUsedClass", ref _vUsedClass, value); }
        }

        private bool _isVideoFull = false;
        private bool _isScreenFull = false;
        public bool IsVideoFull { get => _isVideoFull; set => Set("IsVideoFull", ref _isVideoFull, value); }
        public bool IsScreenFull { get => _isScreenFull; set => Set("IsScreenFull", ref _isScreenFull, value); }

        /// <summary>
        /// Defaults to a no-op so callers can invoke it before a window assigns a real handler.
        /// </summary>
        public Action MoveWinAction { get; set; } = new Action(() => { });
        /// <summary>
        /// Lazily creates one shared instance. The public constructor and the IoC container can
        /// still build separate ones.
        /// </summary>
        public static MainViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new MainViewModel();
            }
            return _instance;
        }
        public MainViewModel()
        {
            try
            {
                // Subscribed before loading, so clearing a corrupt UsedClassList in the catch
                // below already triggers a save.
                DaldeVio.Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
                _initSetting();
            }
            catch
            { }
        }
        void _initSetting()
        { 
            try
            {
                _initUsedList();
            }
            catch
            { }
        }
        private void _initUsedList()
        {
            try
            {
                // The setting defaults to an empty string. A null value would throw on Length and
                // be handled by the catch, which clears it.
                string str = Properties.Settings.Default.UsedClassList;
                if (str.Length > 0)
                {
                    // Decodes Base64 into bytes and reads a LocalGameItemList with the Jce
                    // protocol; a malformed string throws and is handled by the catch below.
                    JceInputStream jceInputStream = new JceInputStream(Convert.FromBase64String(str));
                    var locList = new LocalProtocol.LocalGameItemList();
                    locList.ReadFrom(jceInputStream);
                    foreach (var item in locList.vGameItems)
                    {
                        // Keeps at most the first 10 stored entries; a saved list of 12 restores
                        // 10.
                        if (vUsedClass.Count < 10)
                        {
                            // Each item is rebuilt from its id and name only, with the GamePage
                            // type name as the third argument, so that field of the stored data is
                            // not used.
                            vUsedClass.Add(new LocalProtocol.LocalGameItem(
                                 item.iGameId, item.sGameName, typeof(Audience.SubGame.GamePage).ToString()));
                        }
                    }
                }
                else
                {
                    if(Properties.Settings.Default.UsedClassList != "")
                    {
                        Properties.Settings.Default.UsedClassList = "";
               
                    }
                    // Seven default categories. They are not written to the setting here, so they
                    // persist only once SaveUsedList runs.
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(1, "英雄联盟", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(1663, "星秀", typeof(Audience.SubGame.GamePage).ToString()));                    
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(1964, "主机游戏", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(2174, "守望先锋", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(4, "穿越火线", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(393, "炉石传说", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalProtocol.LocalGameItem(1732, "我的世界", typeof(Audience.SubGame.GamePage).ToString()));
                }
            }
            catch
            {
                // Clearing the setting raises PropertyChanged, which saves it, so the bad data is
                // not read again on the next start. Entries added before the failure stay in the
                // list.
                DaldeVio.Properties.Settings.Default.UsedClassList = "";
            }
        }
        /// <summary>
        /// Serializes every entry in vUsedClass, without the 10-entry cap applied on load, into Jce
        /// bytes, then Base64-encodes them into UsedClassList.
        /// </summary>
        public void SaveUsedList()
        {
            try
            {
                LocalProtocol.LocalGameItemList locList = new LocalProtocol.LocalGameItemList();
                locList.vGameItems = new System.Collections.Generic.List<LocalProtocol.LocalGameItem>();
                foreach (var item in vUsedClass)
                {
                    locList.vGameItems.Add(new LocalProtocol.LocalGameItem(
                                 item.iGameId, item.sGameName, typeof(Audience.SubGame.GamePage).ToString()));
                }
                JceOutputStream jceOutputStream = new JceOutputStream();
                locList.WriteTo(jceOutputStream);
                jceOutputStream.toByteArray();
                string str = Convert.ToBase64String(jceOutputStream.toByteArray());
                // Assigning the setting raises PropertyChanged, so Default_PropertyChanged writes
                // it to disk.
                Properties.Settings.Default.UsedClassList = str;
            }
            catch
            { }
        }

        /// <summary>
        /// Any change to any setting is saved immediately, so nothing depends on an explicit save
        /// at exit.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                DaldeVio.Properties.Settings.Default.Save();
            }
            catch
            {
 
            }
        }

        public bool bLogin
        {
            get { return _bLogin; }
            set
            {
                Set("bLogin", ref _bLogin, value);
            }
        }

        public bool bAnchorMode
        {
            get { return _bAnchorMode; }
            set
            {
                Set("bAnchorMode", ref _bAnchorMode, value);
            }
        }



        public bool bLiveRoom
        {
            get
            {
                return _bLiveRoom;
            }
            set
            {
                Set("bLiveRoom", ref _bLiveRoom, value);
            }
        }

        private bool _bNavVisible = true;
        public bool bNavVisible
        {
            get
            {
                return _bNavVisible;
            }
            set
            {
                Set("bNavVisible", ref _bNavVisible, value);
            }
        }

        public int iWinMode
        {
            get
            {
                return _iWinMode;
            }
            set
            {
                Set("iWinMode", ref _iWinMode, value);
            }
        }

        private bool _bChatVisible = true;
        public bool bChatVisible
        {
            get
            {
                return _bChatVisible;
            }
            set
            {
                Set("bChatVisible", ref _bChatVisible, value);
            }
        }
        public bool bFullAvCtrlVisible
        {
            get
            {
                return _bFullAvCtrlVisible;
            }
            set
            {
                Set("bFullAvCtrlVisible", ref _bFullAvCtrlVisible, value);
            }
        }

        /// <summary>
        /// Default 15-unit margin around the window content.
        /// </summary>
        private Thickness _winThickness = new Thickness(15);
        public Thickness WinThickness
        {
            get
            {
                return _winThickness;
            }
            set
            {
                Set("WinThickness", ref _winThickness, value);
            }
        }
        private string _liveRoomPath = "首页";
        public string LiveRoomPath
        {
            get
            {
                return _liveRoomPath;
            }
            set
            {
                Set("LiveRoomPath", ref _liveRoomPath, value);
            }
        }

        /// <summary>
        /// Must be set by the windows before FullScreen or FullVedio is called, because both
        /// methods dereference them.
        /// </summary>
        public Window MainWin { get; set; }
        public ContentWindow ContentWin { get; set; }
        
        /// <summary>
        /// Toggles full screen from whichever state the two flags are in. For example, from
        /// video-full it adds full screen, and calling it again returns to video-full with both
        /// windows restored.
        /// </summary>
        public void FullScreen()
        {
            try
            {
                // Flags and mode change before the window call, so if ContentWin is unset the
                // state still changes and the exception is swallowed.
                if (!IsVideoFull&&!IsScreenFull)
                {
                    IsScreenFull = true;

                    Instance().bChatVisible = false;
                    Instance().iWinMode = (int)WinMode.FullScreen;
                    ContentWin.WindowState = WindowState.Maximized;
                }
                else if (!IsVideoFull && IsScreenFull)
                {
                    IsScreenFull = false;
                    Instance().bChatVisible = true;
                    Instance().iWinMode = (int)WinMode.Normal;
                    ContentWin.WindowState = WindowState.Normal;
                }
                else if (IsVideoFull && !IsScreenFull)
                {
                    IsScreenFull = true;

                    Instance().bChatVisible = false;
                    Instance().iWinMode = (int)WinMode.FullScreen;
                    ContentWin.WindowState = WindowState.Maximized;
                }
                else if (IsVideoFull && IsScreenFull)
                {
                    // Chat stays hidden here because the view returns to video-full rather than to
                    // normal.
                    IsScreenFull = false;
                    Instance().iWinMode = (int)WinMode.FullVedio;
                    Instance().iWinMode = (int)WinMode.FullVedio;
                    ContentWin.WindowState = WindowState.Normal;
                    MainWin.WindowState = WindowState.Normal;
                }
                
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Toggles video-full. Leaving full screen by this path also restores both windows to
        /// normal size. Chat is shown again whenever it returns to normal mode.
        /// </summary>
        public void FullVedio()
        {
            try
            {
                if (!IsVideoFull && !IsScreenFull)
                {
                    // Entering video-full from normal changes only the flag and the mode; chat
                    // visibility and window states are left as they are.
                    IsVideoFull = true;
                    Instance().iWinMode = (int)WinMode.FullVedio;
                }
                else if (IsVideoFull && !IsScreenFull)
                {
                    IsVideoFull = false;
                    Instance().bChatVisible = true;
                    Instance().iWinMode = (int)WinMode.Normal;
                }
                else if (!IsVideoFull && IsScreenFull)
                {
                    // Switching from full screen to video-full clears the screen flag and restores
                    // both windows, while chat keeps whatever visibility it had.
                    IsVideoFull = true;
                    IsScreenFull = false;
                    Instance().iWinMode = (int)WinMode.FullVedio;
                    ContentWin.WindowState = WindowState.Normal;
                    MainWin.WindowState = WindowState.Normal;
                }
                else if (IsVideoFull && IsScreenFull)
                {
                    IsVideoFull = false;
                    IsScreenFull = false;
                    Instance().bChatVisible = true;
                    Instance().iWinMode = (int)WinMode.Normal;
                    ContentWin.WindowState = WindowState.Normal;
                    MainWin.WindowState = WindowState.Normal;
                }
                
            }
            catch
            { }
        }

        private bool _bNavExpand = true;
        public bool bNavExpand
        {
            get
            {
                return _bNavExpand;
            }
            set
            {
                Set("bNavExpand", ref _bNavExpand, value);
            }
        }

    }
}
