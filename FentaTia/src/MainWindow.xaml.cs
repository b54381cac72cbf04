using System;
using System.Diagnostics;
using System.Windows;

namespace FentaTia
{
    /// <summary>
    /// The updater's window: shows the steps of Updater.UpdateAsync for the version given on the command line and the
    /// download's progress, then starts the downloaded package and exits.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string[] args = Environment.GetCommandLineArgs();
            Updater.UpdateAsync(args.Length > 1 ? args[1] : null, tip => TipText.Text = tip, percent => Progress.Value = percent, file =>
            {
                Process.Start(file);
                Application.Current.Shutdown();
            });
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
