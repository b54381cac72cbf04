/*
 * Lists the shared SearchViewModel's history in a separate window opened by SearchCtrl. Picking an
 * entry navigates to SearchPage and searches for it, and deleting one removes it from the view
 * model. SetSearchCtrl supplies the search text box that the handlers act on.
 */
using MiriTix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.Audience.SubSearch
{
    /// <summary>
    /// SearchHistoryWnd.xaml 的交互逻辑
    /// </summary>
    public partial class SearchHistoryWnd : Window
    {
        private TextBox SeaInputCtrl;

        public SearchHistoryWnd()
        {
            InitializeComponent();
            this.DataContext = SearchViewModel.Instance();
        }

        public void SetSearchCtrl(TextBox ctrl)
        {
            try
            {
                this.SeaInputCtrl = ctrl;
            }
            catch (Exception)
            {

            }
        }

        private async void ItemSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CenterUtility.NavToPage(typeof(SearchPage), "");
                string strKeywords = (sender as FrameworkElement)?.Tag.ToString();
                await SearchViewModel.Instance().SearchAsync(strKeywords);

                if (SeaInputCtrl != null)
                {
                    // Puts the caret at the end of the search box's current text; this window does
                    // not write the keyword into the box.
                    SeaInputCtrl.SelectionStart = SeaInputCtrl.Text.Length;
                }
            }
            catch
            { }
        }

        private void DelRecord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SeaInputCtrl != null)
                {
                    // Returns keyboard focus to the search box first, since SearchCtrl's timer
                    // hides this window whenever that box lacks keyboard focus.
                    Keyboard.Focus(SeaInputCtrl);
                }

                string strKeywords = (sender as FrameworkElement)?.Tag.ToString();
                if (strKeywords != null && strKeywords.Length > 0)
                {
                    SearchViewModel.Instance().DeleteRecord(strKeywords);
                }
            }
            catch
            { }
        }
    }
}
