/*
 * Code-behind for the treasure-box popup, bound to the shared TreasureBoxViewModel. The popup
 * opens and closes from two buttons, unloading the control cleans up the shared view model, and a
 * box's award button asks the view model to claim its prize.
 */
using System.Windows;
using System.Windows.Controls;
using Zenterix.ViewModel;

namespace Zenterix.Views
{
    /// <summary>
    /// TreasureBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class TreasureBoxView : UserControl
    {
        public TreasureBoxView()
        {
            this.InitializeComponent();
            this.DataContext = TreasureBoxViewModel.Instance();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cleanup runs on the process-wide instance, so it affects any other user of that
            // instance too.
            TreasureBoxViewModel.Instance().Cleanup();
        }

        private void TreasureboxButton_Click(object sender, RoutedEventArgs e)
        {
            treasurePopup.IsOpen = true;
        }

        private void LibImageButton_Click(object sender, RoutedEventArgs e)
        {
            treasurePopup.IsOpen = false;
        }

        /// <summary>
        /// Claims the prize of a finished box; Tag is its task id.
        /// </summary>
        private async void AwardBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag must hold a boxed uint; any other type throws InvalidCastException, which is
                // swallowed along with request failures.
                await TreasureBoxViewModel.Instance().reqAwardBoxPrizeDataAsync((uint)((FrameworkElement)sender).Tag);
            }
            catch
            {
            }
        }
    }
}
