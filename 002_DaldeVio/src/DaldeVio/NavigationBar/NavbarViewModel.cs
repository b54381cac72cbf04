/*
 * Holds the navigation bar's shared state: sIndex (a page type's full name, with a suffix for game
 * pages), the expanded flag and hover flags. The constructor registers Messenger handlers that
 * keep sIndex and bNavExpand in step with navigation requested elsewhere. NavRadioCmd turns a
 * clicked entry's parameter back into a page type and passes it to CenterUtility.NavToPage. The
 * subscribe entry requires login and otherwise opens the login dialog over MainWin, which
 * NavigationBarLayout sets once loaded.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DaldeVio.Audience.SubClass;
using DaldeVio.Audience.SubGame;
using DaldeVio.Audience.SubHistory;
using DaldeVio.Audience.SubHome;
using DaldeVio.Audience.SubLive;
using DaldeVio.Audience.SubSubscribe;
using DaldeVio.ViewModel;
using ZenterixModuleBase;
using MiriTix;

namespace DaldeVio.NavigationBar
{
    class NavbarViewModel : ViewModelBase
    {
        #region Single
        static private NavbarViewModel _instance;
        /// <summary>
        /// Creates the shared instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        static public NavbarViewModel Instance()
        {
            if (null == _instance)
            {
                _instance = new NavbarViewModel();
            }
            return _instance;
        }

        public NavbarViewModel()
        {
            // A Type sent under the "NavPage" token sets sIndex to its ToString, the full type
            // name, which is the same form NavRadioCmd compares against.
            Messenger.Default.Register<Type>(this, "NavPage", (obj) =>
            {
                try
                {
                    if (obj == null)
                    {
                        return;
                    }

                    sIndex = obj.ToString();
                }
                catch
                {
                }
            });

            // A string sent under the GamePage type token is appended to GamePage's full name. For
            // example, "7" gives GamePage's full name followed by "7", the shape NavRadioCmd
            // splits apart again.
            Messenger.Default.Register<string>(this, typeof(GamePage), (obj) =>
            {
                try
                {
                    if (obj == null)
                    {
                        return;
                    }

                    sIndex = typeof(GamePage).ToString() + obj.ToString();
                }
                catch
                {
                }
            });

            // Only ThreeScreen changes the bar, collapsing it; other event values leave bNavExpand
            // as it is.
            Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), (obj) =>
            {
                try
                {
                    if (obj == ZenterixLiveEventType.ThreeScreen)
                    {
                        bNavExpand = false;
                    }
                }
                catch
                {
                }
            });
        }
        #endregion

        #region Property

        /// <summary>
        /// These return the other view models' shared instances so bindings on this view model can
        /// reach them.
        /// </summary>
        public MainViewModel MainVM { get { return MainViewModel.Instance(); } }
        public SubscribeViewModel SubscribeVM { get { return SubscribeViewModel.Instance(); } }
        public HistoryViewModel HistoryVM { get { return HistoryViewModel.Instance(); } }

        /// <summary>
        /// Starts expanded; the expand check box in NavigationBarLayout sets it, and the
        /// ThreeScreen message clears it.
        /// </summary>
        private bool _bNavExpand = true;
        public bool bNavExpand
        {
            get { return _bNavExpand; }
            set { Set("bNavExpand", ref _bNavExpand, value); }
        }

        /// <summary>
        /// Defaults to HomePage's full name so the home entry is current before any NavPage message
        /// arrives.
        /// </summary>
        private string _sIndex = typeof(HomePage).ToString();
        public string sIndex
        {
            get { return _sIndex; }
            set { Set("sIndex", ref _sIndex, value); }
        }

        private bool _bSubscribeBtnHover = false;
        public bool bSubscribeBtnHover
        {
            get { return _bSubscribeBtnHover; }
            set { Set("bSubscribeBtnHover", ref _bSubscribeBtnHover, value); }
        }

        private bool _bSubscribeWinHover = false;
        public bool bSubscribeWinHover
        {
            get { return _bSubscribeWinHover; }
            set { Set("bSubscribeWinHover", ref _bSubscribeWinHover, value); }
        }
        /// <summary>
        /// Plain auto-properties, so unlike the two subscribe hover flags they raise no
        /// PropertyChanged.
        /// </summary>
        public bool bHistoryBtnHover { get; set; }
        public bool bHistoryWinHover { get; set; }
        #endregion

        #region Command

        private RelayCommand<object> _navRadioCmd;
        public RelayCommand<object> NavRadioCmd
        {
            get
            {
                // Created on first access and cached in the field.
                return _navRadioCmd ?? (_navRadioCmd = new RelayCommand<object>(
                    (obj) =>
                    {
                        if (obj == null)
                        {
                            return;
                        }

                        // A parameter that matches no branch keeps these defaults and navigates
                        // home with an empty parameter.
                        Type t = typeof(HomePage);
                        string sparam = "";
                        if (obj.ToString() == typeof(HomePage).ToString())
                        {
                            t = typeof(HomePage);
                        }
                        else if (obj.ToString() == typeof(LivePage).ToString())
                        {
                            t = typeof(LivePage);
                        }
                        else if (obj.ToString() == typeof(ClassPage).ToString())
                        {
                            t = typeof(ClassPage);
                        }
                        else if (obj.ToString() == typeof(SubscribePage).ToString())
                        {
                            // Without a successful login, the login dialog opens over MainWin and
                            // no navigation happens.
                            if (CenterUtility.LoginServer.bLoginSucceed)
                            {
                                t = typeof(SubscribePage);
                            }
                            else
                            {
                                CenterUtility.LoginServer.ShowLogin(MainWin);
                                return;
                            }
                        }
                        else if (obj.ToString() == typeof(HistoryPage).ToString())
                        {
                            t = typeof(HistoryPage);
                        }
                        else if (obj.ToString().Contains(typeof(GamePage).ToString()))
                        {
                            t = typeof(GamePage);
                            sparam = obj.ToString().Substring(typeof(GamePage).ToString().Length);
                        }
                        CenterUtility.NavToPage(t, sparam);
                    }));
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Owner for the login dialog; it stays null until NavigationBarLayout's Loaded handler
        /// sets it.
        /// </summary>
        public Window MainWin { get; set; }
        #endregion
    }
}
