/*
 * Hosts the main content area and swaps its Content according to ShowViewMessage broadcasts. Each
 * child view is built on first request and then reused, so a view keeps its state between visits.
 * The first view is shown at construction.
 */
using System.Windows;
using System.Windows.Controls;

using Zenterix.Model;
using GalaSoft.MvvmLight.Messaging;

namespace Zenterix.Views
{
    /// <summary>
    /// HomeContentPanelView.xaml 的交互逻辑
    /// </summary>
    public partial class HomeContentPanelView : UserControl
    {
        /// <summary>
        /// Lazily created child views, one per navigable page; null until first shown.
        /// </summary>
        FirstView firstView;
        SearchView searchView;
        HistoryView historyView;
        ClassView classView;
        ShowGameView showGameView;
        SettingView settingView;
        PersonCenterView personCenterView;
        PresenterView presenterView;

        public HomeContentPanelView()
        {
            this.InitializeComponent();
            // Registered before the first view is set, so navigation messages sent from here on
            // are handled.
            Messenger.Default.Register<ShowViewMessage>(this, OnViewMessage);
            this.Content = firstView ?? (firstView = new FirstView());
        }

        void OnViewMessage(ShowViewMessage obj)
        {
            // This branch does not return, but none of the later type checks can match, so it has
            // the same effect as returning.
            if (typeof(FirstView) == obj.viewType)
            {
                this.Content = firstView ?? (firstView = new FirstView());
            }
            
            if (typeof(SearchView) == obj.viewType)
            {
                this.Content = searchView ?? ( searchView = new SearchView());
                return;
            }

            if (typeof(HistoryView) == obj.viewType)
            {
                if (historyView == null)
                {
                    historyView = new HistoryView();
                }
                this.Content = historyView;
                return;
            }

            if (typeof(ClassView) == obj.viewType)
            {
                this.Content = classView ?? (classView = new ClassView());
                return;
            }

            if (typeof(SettingView) == obj.viewType)
            {
                this.Content = settingView ?? (settingView = new SettingView());
                return;
            }

            if (typeof(ShowGameView) == obj.viewType)
            {
                if (showGameView == null)
                {
                    showGameView = new ShowGameView();
                }
                // The single ShowGameView is reused, so the game id and name are overwritten on
                // each request before it is shown.
                showGameView.GameId = obj.GameId;
                showGameView.GameName = obj.GameName;
                this.Content = showGameView;
                return;
            }

            if (typeof(PersonCenterView) == obj.viewType)
            {
                this.Content = personCenterView ?? (personCenterView = new PersonCenterView());
                return;
            }

            // PresenterView requests leave the current content unchanged. A type that matches no
            // branch also changes nothing.
            if (typeof(PresenterView) == obj.viewType)
            {
                return;
            }
            
        }
    }
}
