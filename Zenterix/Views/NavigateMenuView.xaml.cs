/*
 * Navigation menu that keeps its radio buttons and the shown view in step through ShowViewMessage.
 * Checking a radio sends a message with the view type held in its Tag. An incoming message for
 * ShowGameView or SearchView checks the matching radio, and other view types change nothing.
 */
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace Zenterix.Views
{
    /// <summary>
    /// NavigateMenuView.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateMenuView : UserControl
    {
        private const int colWidth = 52;
        private const int openWidth = 160;
        public NavigateMenuView()
        {
            InitializeComponent();
            Messenger.Default.Register<ShowViewMessage>(this, OnViewMessage);
            init();
        }

        private void init()
        {
            homeRadio.IsChecked = true;
        }

        private void OnViewMessage(ShowViewMessage obj)
        {
            if (typeof(ShowGameView) == obj.viewType)
            {
                classRadioBtn.IsChecked = true;
            }
            else if (typeof(SearchView) == obj.viewType)
            {
                searchRadio.IsChecked = true;
            }
        }

        private void LibImageButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggles between 52 and 160; any other width, including an unset one, becomes 52.
            navRootGrid.Width = (navRootGrid.Width == colWidth ? openWidth : colWidth);
        }

        private void LibGuidRadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var rdButton = sender as RadioButton;
            // The sender's Tag must hold a Type, or this cast throws.
            var message = new ShowViewMessage
            {
                viewType = (Type)rdButton.Tag
            };
            Messenger.Default.Send(message);
        }
    }
}
