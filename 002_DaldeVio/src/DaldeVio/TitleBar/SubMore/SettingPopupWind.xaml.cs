/*
 * Code-behind for the settings popup, bound to the shared SettingViewModel. It mirrors the
 * auto-start option as a shortcut file in the user's Startup folder. The minimise and close radios
 * write into SettingItems and save immediately, and other items open web pages, the about dialog
 * or an update check. Each time the window becomes visible it refreshes the radios and the refresh
 * item's extra icon. Hiding is decided through three view-model flags: leaving with the mouse
 * hides it after a delay unless the settings button or focus holds it, and losing focus hides it
 * only while the mouse is outside.
 */
using GarteNo;
using ZenterixModuleBase;
using MiriTix;
using IWshRuntimeLibrary;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace DaldeVio.TitleBar.SubMore
{
    public partial class SettingPopupWind : Window
    {
        public SettingPopupWind()
        {
            InitializeComponent();

            DataContext = SettingViewModel.Instance();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The check box reflects only whether the shortcut file exists, not a stored
                // setting. It must use the same path as the checked and unchecked handlers or the
                // two will disagree.
                string banchFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                string filePath = string.Format("{0}\\Streamly.lnk", banchFolder);
                if(File.Exists(filePath))
                {
                    AutoStartCkeckBox.IsChecked = true;
                }
                else
                {
                    AutoStartCkeckBox.IsChecked = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void AboutItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Owned by the application's main window rather than this popup, and shown
                // modally.
                AboutWindow w = new AboutWindow();
                w.Owner = Application.Current.MainWindow;
                w.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void PolicyItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A launch failure is swallowed, so the click then does nothing visible.
                ProcessStartInfo info = new ProcessStartInfo("http://www.streamly.example/1207/m_205349693256.html");
                Process.Start(info);
            }
            catch (Exception)
            {
            }
        }

        private void HelpItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("http://help.streamly.example/");
                Process.Start(info);
            }
            catch (Exception)
            {
            }
        }

        private void FeedBackItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("http://blog.streamly.example/product/81");
                Process.Start(info);
            }
            catch (Exception)
            {
            }
        }

        private async void RefreshItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handler is async void because it is an event handler; awaiting lets
                // update-check exceptions reach the catch.
                await ElvoNia.ZenterixUpdateServer.Instance().CheckAudienceUpdateByClickAsync();
            }
            catch (Exception)
            {
            }
        }

        private async void AutoStart_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file and COM shortcut work runs on a thread-pool thread, and exceptions
                // thrown there surface at the await and are swallowed.
                await Task.Run(() =>
                {
                    string strBanchFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                    string strFilePath = string.Format("{0}\\Streamly.lnk", strBanchFolder);
                    // The working directory and icon path come from the process's current
                    // directory, which can differ from the folder of the running assembly used as
                    // the target.
                    string workDir = Environment.CurrentDirectory;
                    string exePath = Assembly.GetExecutingAssembly().Location;

                    // An existing shortcut is left untouched, so its target is not rewritten if
                    // the executable has moved.
                    if (File.Exists(strFilePath))
                    {
                        return;
                    }

                    WshShell shell = new WshShell();
                    IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(strFilePath);
                    shortcut.TargetPath = exePath;
                    shortcut.WorkingDirectory = workDir;
                    shortcut.WindowStyle = 1;
                    shortcut.Description = "Streamly PC版";
                    shortcut.IconLocation = string.Format("{0}\\shortcut_icon.ico", workDir);
                    shortcut.Arguments = "";
                    shortcut.Hotkey = "SHIFT+F12";
                    shortcut.Save();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the checked path, this deletes on the UI thread; the existence check skips a
        /// missing file.
        /// </summary>
        private void AutoStart_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string strBanchFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                string strFilePath = string.Format("{0}\\Streamly.lnk", strBanchFolder);
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the radio's XAML name to MinShowMode: MinTaskBarRadio gives 0 and MinTrayRadio
        /// gives 1. Any other name changes nothing, so renaming a radio in XAML breaks the mapping.
        /// </summary>
        private void MinRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ImageTextRadio rb = sender as ImageTextRadio;
                if (rb == null)
                {
                    return;
                }

                if (rb.Name == "MinTaskBarRadio")
                {
                    SettingViewModel.Instance().SettingItems.MinShowMode = 0;
                    SettingViewModel.Instance().SaveSettingItems();
                }
                else if (rb.Name == "MinTrayRadio")
                {
                    SettingViewModel.Instance().SettingItems.MinShowMode = 1;
                    SettingViewModel.Instance().SaveSettingItems();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same scheme for CloseShowMode: CloseExitRadio gives 0, CloseTrayRadio gives 1, and the
        /// value is saved at once.
        /// </summary>
        private void CloseRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ImageTextRadio rb = sender as ImageTextRadio;
                if (rb == null)
                {
                    return;
                }

                if (rb.Name == "CloseExitRadio")
                {
                    SettingViewModel.Instance().SettingItems.CloseShowMode = 0;
                    SettingViewModel.Instance().SaveSettingItems();
                }
                else if (rb.Name == "CloseTrayRadio")
                {
                    SettingViewModel.Instance().SettingItems.CloseShowMode = 1;
                    SettingViewModel.Instance().SaveSettingItems();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // NewValue is the boxed new IsVisible, parsed from its string form; work happens
                // only when the window becomes visible.
                if (bool.Parse(e.NewValue.ToString()))
                {
                    // The radios are set from the saved modes rather than bound. A mode other than
                    // 0 or 1 leaves both radios of that pair unchecked.
                    if (SettingViewModel.Instance().SettingItems != null)
                    {
                        MinTaskBarRadio.IsChecked = (SettingViewModel.Instance().SettingItems.MinShowMode == 0);
                        MinTrayRadio.IsChecked = (SettingViewModel.Instance().SettingItems.MinShowMode == 1);

                        CloseExitRadio.IsChecked = (SettingViewModel.Instance().SettingItems.CloseShowMode == 0);
                        CloseTrayRadio.IsChecked = (SettingViewModel.Instance().SettingItems.CloseShowMode == 1);
                    }

                    // The extra icon shows only when update info exists with iIsUpdate 1 and
                    // iTipType 2; every other case collapses it.
                    if (ElvoNia.UpdateViewModel.Instance().AudienceUpdateInfo != null
                        && ElvoNia.UpdateViewModel.Instance().AudienceUpdateInfo.iIsUpdate == 1
                        && ElvoNia.UpdateViewModel.Instance().AudienceUpdateInfo.iTipType == 2)
                    {
                        RefreshItemCtrl.ThirdIconVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RefreshItemCtrl.ThirdIconVisibility = Visibility.Collapsed;
                    }
                }
            }
            catch
            {
            }
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The LostKeyboardFocus handler reads this flag to keep the window open while the
                // pointer is over it.
                SettingViewModel.Instance().MouseInSettingWnd = true;
            }
            catch (Exception)
            {
            }
        }

        private async void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The 300 ms pause gives MouseInSettingBtn and SettingWndFocused time to change
                // before deciding; the window stays if either is true.
                await Task.Delay(300);
                SettingViewModel.Instance().MouseInSettingWnd = false;
                if (!SettingViewModel.Instance().MouseInSettingBtn && !SettingViewModel.Instance().SettingWndFocused)
                {
                    this.Hide();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // When the pointer is outside, losing focus hides the window and clears
                // SettingWndFocused; when it is inside, both stay as they are.
                if (!SettingViewModel.Instance().MouseInSettingWnd)
                {
                    this.Hide();
                    SettingViewModel.Instance().SettingWndFocused = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
