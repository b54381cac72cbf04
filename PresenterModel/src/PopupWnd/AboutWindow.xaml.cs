using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace PresenterModel.PopupWnd
{
    /// <summary>
    /// The program's version; PresenterWindow shows the one instance again on each About click,
    /// so closing only hides it.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VersionLabel.Content = string.Format("版本: V{0}", Assembly.GetEntryAssembly().GetName().Version);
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
            Hide();
        }
    }
}
