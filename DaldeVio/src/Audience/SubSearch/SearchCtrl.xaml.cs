/*
 * Drives a search text box. A left mouse press opens a reused history pop-up under the box and
 * starts a 500 ms timer that hides the pop-up once the box loses keyboard focus. Enter, the search
 * button or a history entry navigates to SearchPage and runs the search on the shared
 * SearchViewModel. The pop-up is created on Loaded, hidden when the main window moves and closed
 * on Unloaded. Every handler swallows its exceptions, so a failure is silently ignored.
 */
using DaldeVio.ViewModel;
using MiriTix;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubSearch
{
    /// <summary>
    /// SearchCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SearchCtrl : UserControl
    {
        /// <summary>
        /// Static and shared by every instance: dark grey while the box has focus and mid grey
        /// otherwise, set by the focus and mouse-down handlers.
        /// </summary>
        private static SolidColorBrush FocusedForeground = new SolidColorBrush(Color.FromRgb(31, 31, 31));
        private static SolidColorBrush NotFocusedForeground = new SolidColorBrush(Color.FromRgb(102, 102, 102));

        /// <summary>
        /// Created on load and reused; only hidden between uses, closed when the control
        /// unloads.
        /// </summary>
        private SearchHistoryWnd SearchHisWnd;
        /// <summary>
        /// Checks focus on each tick instead of reacting to LostKeyboardFocus; it runs only after a
        /// mouse-down and stops itself once the pop-up is hidden.
        /// </summary>
        private DispatcherTimer SearchHisWndTimer;

        public SearchCtrl()
        {
            InitializeComponent();
            // This control, SearchHistoryWnd and SearchPage all bind to the same SearchViewModel
            // instance, so history and results are shared between them.
            this.DataContext = SearchViewModel.Instance();

            SearchHisWndTimer = new DispatcherTimer();
            SearchHisWndTimer.Interval = TimeSpan.FromMilliseconds(500);
            SearchHisWndTimer.Tick += SearchHisWndTimer_Tick;
        }

        /// <summary>
        /// Once the text box no longer has keyboard focus, hides the pop-up and stops, so the next
        /// mouse-down has to start the timer again.
        /// </summary>
        private void SearchHisWndTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!tbSearch.IsKeyboardFocused)
                {
                    if (SearchHisWnd != null)
                    {
                        SearchHisWnd.Hide();
                    }
                    SearchHisWndTimer.Stop();
                }
            }
            catch (Exception)
            {

            }
        }

        private void tbSearch_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Positions and shows the pop-up only when it exists and is hidden; a click while
                // it is already open just makes sure the timer runs.
                if (SearchHisWnd != null && !SearchHisWnd.IsVisible)
                {
                    // PointToScreen gives screen pixels while Window.Left/Top use
                    // device-independent units, hence the division by CenterUtility.dDpiScale,
                    // with the pop-up 5 units left of the box and 5 below its bottom edge.
                    // Example: scale 1.5, corner (300, 150) and box height 30 give Left 195 and
                    // Top 135.
                    System.Windows.Point point = tbSearch.PointToScreen(new System.Windows.Point(0, 0));
                    SearchHisWnd.Left = point.X / CenterUtility.dDpiScale - 5;
                    SearchHisWnd.Top = point.Y / CenterUtility.dDpiScale + tbSearch.ActualHeight + 5;

                    // Prefers the content window from MainViewModel as owner and falls back to the
                    // window hosting this control.
                    if (MainViewModel.Instance().ContentWin != null)
                    {
                        SearchHisWnd.Owner = MainViewModel.Instance().ContentWin;
                    }
                    else
                    {
                        SearchHisWnd.Owner = Window.GetWindow(this);
                    }

                    SearchHisWnd.Show();
                }

                if (!SearchHisWndTimer.IsEnabled)
                {
                    SearchHisWndTimer.Start();
                }

                tbSearch.Foreground = FocusedForeground;
            }
            catch (Exception)
            {

            }
        }

        private void tbSearch_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                tbSearch.Foreground = FocusedForeground;
            }
            catch (Exception)
            {

            }
        }

        private void tbSearch_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                tbSearch.Foreground = NotFocusedForeground;
            }
            catch (Exception)
            {

            }
        }

        private async void Search_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leading and trailing spaces are dropped, so "  abc " searches for "abc" and an
                // all-space entry does nothing.
                string keywords = tbSearch.Text.Trim();
                if (keywords.Length == 0)
                {
                    return;
                }

                if (SearchHisWnd != null && SearchHisWnd.IsVisible)
                {
                    SearchHisWnd.Hide();
                }

                // Navigation comes before the search is awaited, so the results page is shown
                // while the search is still running.
                CenterUtility.NavToPage(typeof(SearchPage), "");
                await SearchViewModel.Instance().SearchAsync(keywords);
            }
            catch
            { }
        }

        /// <summary>
        /// Same steps as Search_Click, taken only for the Return key; other keys pass through.
        /// </summary>
        private async void Search_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    string keywords = tbSearch.Text.Trim();
                    if (keywords.Length == 0)
                    {
                        return;
                    }

                    if (SearchHisWnd != null && SearchHisWnd.IsVisible)
                    {
                        SearchHisWnd.Hide();
                    }

                    CenterUtility.NavToPage(typeof(SearchPage), "");
                    await SearchViewModel.Instance().SearchAsync(keywords);
                }
            }
            catch
            { }
        }

        private void DelRecord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each history entry's Tag holds its keyword, and empty keywords are not passed to
                // DeleteRecord.
                string strKeywords = (sender as FrameworkElement)?.Tag.ToString();
                if (strKeywords != null && strKeywords.Length > 0)
                {
                    SearchViewModel.Instance().DeleteRecord(strKeywords);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// This path does not trim the keyword, check it for empty text or hide the pop-up; it
        /// copies the chosen keyword into the box so the box shows what was searched.
        /// </summary>
        private async void ItemSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CenterUtility.NavToPage(typeof(SearchPage), "");
                string strKeywords = (sender as FrameworkElement)?.Tag.ToString();
                tbSearch.Text = strKeywords;
                await SearchViewModel.Instance().SearchAsync(strKeywords);
            }
            catch
            { }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The pop-up is placed in screen coordinates when opened, so it is hidden whenever
                // the main window moves rather than left behind.
                Window mainWnd = Application.Current.MainWindow;
                if (mainWnd != null)
                {
                    mainWnd.LocationChanged += MainWnd_LocationChanged;
                }

                // The pop-up is created only when none exists, and the text box is handed over so
                // the window can move the caret and return focus to it.
                if (this.SearchHisWnd == null)
                {
                    this.SearchHisWnd = new SearchHistoryWnd();
                    this.SearchHisWnd.SetSearchCtrl(tbSearch);
                }
            }
            catch (Exception)
            {

            }
        }

        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.SearchHisWnd != null)
                {
                    this.SearchHisWnd.Hide();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Close, not Hide, so the pop-up window does not outlive the control; the field is
        /// cleared so a later Loaded creates a new instance.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.SearchHisWnd != null)
                {
                    this.SearchHisWnd.Close();
                    this.SearchHisWnd = null;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
