/*
 * Holds shared main-window state for data binding: the list of recently used categories, login and
 * live-room flags, panel visibility and the current window mode. The used list is loaded at
 * construction from the UsedClassList user setting, stored as Base64 of a Jce-serialized
 * LocalGameItemList, and written back by SaveUsedList. Every change to a user setting is saved at
 * once through the settings PropertyChanged handler. FullScreen and FullVedio switch iWinMode
 * among the WinMode values and adjust MainWin's WindowState, using _OldWinMode and _OldWinState to
 * remember what to restore.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using GalaSoft.MvvmLight;
using DaldeVio.Audience.SubGame;
using DaldeVio.LocalProtocol;
using static System.Convert;
using static System.String;


namespace DaldeVio.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        private static MainViewModel _instance;

        /// <summary>
        /// Stored in iWinMode as its int value, so bindings see 0, 1 or 2.
        /// </summary>
        public enum WinMode
        {
            Normal = 0,
            FullVedio = 1,
            FullScreen = 2
        }

        /// <summary>
        /// Created on the first call and reused afterwards.
        /// </summary>
        public static MainViewModel Instance()
        {
            return _instance ??
                   (_instance = new MainViewModel());
        }

        private ObservableCollection<LocalGameItem> _vUsedClass =
            new ObservableCollection<LocalGameItem>();

        /// <summary>
        /// Defaults to an empty delegate, so callers can invoke it without a null check.
        /// </summary>
        public System.Action MoveWinAction { get; set; } = () => { };

        private bool _bNavVisible = true;

        private bool _bChatVisible = true;

        public MainViewModel()
        {
            try
            {
                // Subscribed before the list is loaded, so resetting UsedClassList while loading
                // is saved as well.
                Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
                _initSetting();
            }
            catch
            {
            }
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                // Saving on each property change persists a new setting value, such as a fresh
                // UsedClassList from SaveUsedList, without a separate save call.
                Properties.Settings.Default.Save();
            }
            catch
            {
            }
        }

        public ObservableCollection<LocalGameItem> vUsedClass
        {
            get { return _vUsedClass; }
            set
            {
                // Set raises PropertyChanged only when the new collection differs from the old
                // one.
                Set(ref _vUsedClass, value);

            }
        }

        private void _initSetting()
        {
            try
            {
                _initUsedList();
            }
            catch
            {
            }
        }

        private void _initUsedList()
        {
            try
            {
                var vListBase64 = Properties.Settings.Default.UsedClassList;
                // An empty setting means nothing has been saved yet, so the default list below is
                // used.
                if (vListBase64.Length > 0)
                {
                    var vUsedClassList = new Wup.Jce.JceInputStream(FromBase64String(vListBase64));
                    var vUsedGameItemList = new LocalGameItemList();
                    // Only the id and name of each stored item are kept; every restored item gets
                    // GamePage as its page type.
                    vUsedGameItemList.ReadFrom(vUsedClassList);
                    foreach (var vItem in vUsedGameItemList.vGameItems)
                    {
                        vUsedClass.Add(new LocalGameItem(vItem.iGameId, vItem.sGameName, typeof(GamePage).ToString()));
                    }
                }
                else
                {
                    if (Properties.Settings.Default.UsedClassList != "")
                        Properties.Settings.Default.UsedClassList = "";
                    vUsedClass.Add(new LocalGameItem(1, "英雄联盟", typeof(Audience.SubGame.GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(1663, "星秀", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(1964, "主机游戏", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(2174, "守望先锋", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(4, "穿越火线", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(393, "炉石传说", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(1732, "我的世界", typeof(GamePage).ToString()));
                    vUsedClass.Add(new LocalGameItem(2135, "一起看", typeof(GamePage).ToString()));
                }
            }
            catch
            {
                //保证清除该错误数据,以免重启崩溃
                Properties.Settings.Default.UsedClassList = "";
            }
        }

        public void SaveUsedList()
        {
            try
            {

                var vUsedGameItemList = new LocalGameItemList
                {
                    vGameItems = new System.Collections.Generic.List<LocalGameItem>()
                };
                // Copies the id and name of each item in display order, so the saved order is the
                // order shown.
                foreach (var vItem in vUsedClass)
                {
                    vUsedGameItemList.vGameItems.Add(new LocalGameItem(vItem.iGameId, vItem.sGameName, typeof(GamePage).ToString()));
                }
                var vUsedClassList = new Wup.Jce.JceOutputStream();
                vUsedGameItemList.WriteTo(vUsedClassList);
                vUsedClassList.toByteArray();
                // The bytes are stored as Base64 text because the setting is a string; assigning
                // it triggers the save in Default_PropertyChanged.
                var vlistBase64 = ToBase64String(vUsedClassList.toByteArray());
                Properties.Settings.Default.UsedClassList = vlistBase64;
            }
            catch
            {
            }
        }
        

        public bool bLogin {
            get { return _bLogin; }
            set { Set(ref _bLogin, value); }
        }

        public bool bLiveRoom {
            get { return _bLiveRoom; }
            set { Set(ref _bLiveRoom, value); }
        }

        public bool bNavVisible {
            get { return _bNavVisible; }
            set { Set(ref _bNavVisible, value); }
        }
        
        //窗口模式
        public int iWinMode {
            get { return _iWinMode; }
            set {
                Set(ref _iWinMode, value);
            }
        }

        public bool bChatVisible {
            get { return _bChatVisible; }
            set { Set(ref _bChatVisible, value); }
        }
        
        public bool bFullAvCtrlVisible {
            get { return _bFullAvCtrlVisible; }
            set { Set(ref _bFullAvCtrlVisible, value); }
        }

        public Window MainWin { get; set; }
        private bool _bLogin;
        private bool _bLiveRoom;
        private int _iWinMode;
        private bool _bFullAvCtrlVisible;
        private WinMode _OldWinMode;
        private WindowState _OldWinState;

        public void FullScreen()
        {
            // A second call toggles back: leaving full screen restores Normal mode, shows the chat
            // panel and returns the window to the state recorded on entry.
            if (Instance().iWinMode == (int)WinMode.FullScreen)
            {
                Instance().iWinMode = (int)WinMode.Normal;
                Instance().bChatVisible = true;
                if(_OldWinState == WindowState.Maximized)
                {
                    // Assigning Normal then Maximized makes the window run a fresh maximize;
                    // assigning Maximized to an already maximized window would change nothing.
                    MainWin.WindowState = WindowState.Normal;

                    MainWin.WindowState = WindowState.Maximized;
                }
                else
                {
                    MainWin.WindowState = WindowState.Normal;
                }
                _OldWinMode = WinMode.Normal;
            }
            else
            {
                Instance().iWinMode = (int)WinMode.FullScreen;
                _OldWinMode = WinMode.FullScreen;
                Instance().bChatVisible = false;
                // Recorded before the window state changes, so leaving full screen can put it
                // back.
                _OldWinState = MainWin.WindowState;

                if (MainWin.WindowState == WindowState.Maximized)
                {
                    MainWin.WindowState = WindowState.Normal;

                    MainWin.WindowState = WindowState.Maximized;
                }
                else
                {
                    MainWin.WindowState = WindowState.Maximized;
                }
            }
        }

        public void FullVedio()
        {
            try
            {
                // Toggles between video-only and Normal; entering from full screen gives 1,
                // because the current value 2 is not 1.
                if (Instance().iWinMode == (int)WinMode.FullVedio)
                {
                    Instance().iWinMode = (int)WinMode.Normal;
                }
                else
                {
                    Instance().iWinMode = (int)WinMode.FullVedio;
                }
                // Coming from full screen, a maximized window is taken through Normal and back to
                // Maximized, as in FullScreen.
                if (_OldWinMode == WinMode.FullScreen)
                {
                    if (MainWin?.WindowState == WindowState.Maximized)
                    {
                        MainWin.WindowState = WindowState.Normal;
                        MainWin.WindowState = WindowState.Maximized;
                    }
                }
                // Recorded on every call, so a second call in a row does not repeat the
                // re-maximize.
                _OldWinMode = WinMode.FullVedio;
            }
            catch
            {
            }
        }
    }

}
