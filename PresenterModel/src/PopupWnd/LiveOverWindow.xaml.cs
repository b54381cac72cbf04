/*
 * Draggable popup bound to the shared LiveOverViewModel singleton, where the user edits and saves
 * an announcement. Each time it becomes visible it clears any old error, restores the compact
 * layout and fetches the current announcement. Saving grows or shrinks the layout to show or hide
 * the returned error text.
 */
using PresenterModel.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PresenterModel.PopupWnd
{
    /// <summary>
    /// LiveOverWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LiveOverWindow : Window
    {

       
        public LiveOverWindow()
        {
            InitializeComponent();
            this.DataContext = LiveOverViewModel.Instance();

        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, so this window instance and the singleton's state can be
            // shown again.
            this.Hide();
        }

        private async void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LiveOverViewModel.Instance().AnnoErrMsg = "";
            Height = 421;
            AnnounStack.Height = 156;
            // NewValue boxes the new IsVisible flag; the fetch runs only when the window is shown,
            // not when it is hidden.
            if (Boolean.Parse(e.NewValue.ToString()))
            {
                await LiveOverViewModel.Instance().ReqAnnouncementAsync();
            }
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {

            var saveErrInfo = await LiveOverViewModel.Instance().ReqSaveAnnouncementAsync();
            // An empty message from the save call means success; anything else is shown as the
            // error, and both heights grow by 10 to fit it.
            if(saveErrInfo.Length == 0)
            {
                LiveOverViewModel.Instance().IsChanged = false;
                LiveOverViewModel.Instance().AnnoErrMsg = "";
                Height = 421;
                AnnounStack.Height = 156;
            }
            else
            {
                LiveOverViewModel.Instance().AnnoErrMsg = saveErrInfo;
                Height = 431;
                AnnounStack.Height = 166;
            }
        }

        private void InfoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (InfoTextBox.Text.Length == 0)
            {
                LiveOverViewModel.Instance().IsChanged = false;
                return;
            }
            LiveOverViewModel.Instance().IsChanged = true;
        }
    }
}
