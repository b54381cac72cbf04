/*
 * About dialog that shows the entry assembly's version, can be dragged by a left-button press
 * anywhere on its surface, and closes from its close button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;

namespace DaldeVio.TitleBar.SubMore
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            VersionLabel.Content = string.Format("V{0}", version);
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // begin dragging the window
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is down, so the pressed state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
