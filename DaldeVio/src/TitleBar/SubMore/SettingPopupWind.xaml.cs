/*
 * Drives a settings popup bound to the SettingViewModel singleton. On load it hooks the main
 * window's moves and visibility changes, and it subscribes through the MvvmLight Messenger to a
 * request to hide. It also sets the auto-start checkbox from whether a shortcut file exists in the
 * user's Startup folder. Checking or unchecking the box creates or deletes that shortcut. The two
 * radio pairs write `MinShowMode` and `CloseShowMode` as 0 or 1 and save at once. Each time the
 * window is shown, it reloads the radios from the saved settings and sets the update badge. The
 * view model's flags `MouseInSettingWnd`, `MouseInSettingBtn` and `SettingWndFocused` decide when
 * hover and focus changes hide the window.
 */
using GarteNo;
using ZenterixModuleBase;
using MiriTix;
using ElvoNia;
using IWshRuntimeLibrary;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio.TitleBar.SubMore
{
    /// <summary>
    /// Interaction logic for SettingPopupWind.xaml
    /// </summary>
    public partial class SettingPopupWind : Window
    {
        public SettingPopupWind()
        {
            InitializeComponent();
            // Every `SettingViewModel.Instance()` call in this class reaches the same object the
            // bindings use.
            this.DataContext = SettingViewModel.Instance();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.LocationChanged += MainWnd_LocationChanged;
                    mainWindow.IsVisibleChanged += MainWnd_IsVisibleChanged;
                }
                // Registered with a token of typeof(ZenterixLiveEventType), so only senders using
                // the same token reach this handler.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), (obj) =>
                {
                    try
                    {
                        // Only `HideCoverToMain` acts on the popup; every other event value is
                        // ignored.
                        if (obj == ZenterixLiveEventType.HideCoverToMain)
                        {
                            if (IsVisible)
                            {
                                Hide();
                            }
                        }
                    }
                    catch
                    {
                    }
                });

                //检查启动文件夹中是否已有快捷方式
                var subPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                // The checkbox reflects whether the shortcut file exists. Setting IsChecked to
                // true raises the Checked event. If AutoStart_Checked handles it, that method
                // finds the file and returns without rewriting it.
                if (File.Exists(String.Format(@"{0}\星河TV.lnk", subPath)))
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

        /// <summary>
        /// Hides on any visibility change of the main window, whether it was shown or hidden,
        /// because the test is the popup's own IsVisible and not `e.NewValue`.
        /// </summary>
        private void MainWnd_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (IsVisible)
                {
                    Hide();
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
                if (IsVisible)
                {
                    Hide();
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
                // Hides first, then opens About as a modal dialog owned by the main window.
                // ShowDialog blocks until the dialog is closed.
                Hide();
                var aboutWindow = new AboutWindow();
                aboutWindow.Owner = Application.Current.MainWindow;
                aboutWindow.ShowDialog();
            }
            catch (Exception)
            {

            }
        }

        private void PolicyItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hide comes after Process.Start, so if starting the browser throws, the popup
                // stays open. FeedBackItemCtrl_Click and HelpItemCtrl_Click follow the same order.
                Process.Start(new ProcessStartInfo(@"http://www.portal.example/1207/m_205349693256.html"));
                Hide();
            }
            catch (Exception)
            {

            }
        }

        private void HelpItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(@"http://help.streamsite.example/"));
                Hide();
            }
            catch (Exception)
            {

            }
        }

        private void FeedBackItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(@"http://blog.streamsite.example/product/81"));
                Hide();
            }
            catch (Exception)
            {

            }
        }

        private async void RefreshItemCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GarteNo.LogUtility.MainLog.Info("SettingPopupWnd Refresh click");
                Hide();
                // The popup is hidden before the update check is awaited. The check runs after the
                // window is gone.
                await ZenterixUpdateServer.Instance().CheckAudienceUpdateByClickAsync();
            }
            catch (Exception)
            {

            }
        }

        private async void AutoStart_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file and COM work runs on a pool thread, so the UI thread is not blocked. If
                // the shortcut already exists, it returns early and is not overwritten.
                await Task.Run(() =>
                {
                    string startPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                    string filePath = String.Format(@"{0}\星河TV.lnk", startPath);
                    // The shortcut's working directory and icon path come from the process's
                    // current directory. Its target comes from the executing assembly's location.
                    string startDir = Environment.CurrentDirectory;
                    string startupFilePath = Assembly.GetExecutingAssembly().Location;
                    if (File.Exists(filePath))
                        return;

                    WshShell shell = new WshShell();
                    IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(filePath);
                    shortcut.TargetPath = startupFilePath;
                    shortcut.WorkingDirectory = startDir;
                    // In Windows Script Host, a WindowStyle of 1 opens the target in a normal
                    // window.
                    shortcut.WindowStyle = 1;
                    shortcut.Description = "星河TV PC版";
                    shortcut.IconLocation = String.Format(@"{0}\shortcut_icon.ico", startDir);
                    shortcut.Arguments = "";
                    shortcut.Hotkey = "SHIFT+F12";
                    shortcut.Save();
                });
            }
            catch (Exception)
            {
            }
        }

        private void AutoStart_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var subPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                var fileName = String.Format(@"{0}\星河TV.lnk", subPath);
                // Deletes the shortcut only if it exists, so unchecking when there is no file does
                // nothing.
                if (System.IO.File.Exists(fileName))
                    System.IO.File.Delete(fileName);
            }
            catch (Exception)
            {
            }
        }

        private void MinRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The radio's Name chooses the stored value: `MinTaskBarRadio` stores 0 and
                // `MinTrayRadio` stores 1. Any other sender, or one that is not an ImageTextRadio,
                // changes nothing. Each match saves at once.
                var radio = sender as ImageTextRadio;
                if (radio == null) return;
                if(radio.Name=="MinTaskBarRadio")
                {
                    SettingViewModel.Instance().SettingItems.MinShowMode = 0;
                    SettingViewModel.Instance().SaveSettingItems();
                }
                else if (radio.Name == "MinTrayRadio")
                {
                    SettingViewModel.Instance().SettingItems.MinShowMode = 1;
                    SettingViewModel.Instance().SaveSettingItems();
                }
            }
            catch (Exception)
            {
                
            }
        }

        private void CloseRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var radio = sender as ImageTextRadio;
                if (radio == null) return;
                // Same mapping for the close behaviour: `CloseExitRadio` stores 0 and
                // `CloseTrayRadio` stores 1.
                if (radio.Name == "CloseExitRadio")
                {
                    SettingViewModel.Instance().SettingItems.CloseShowMode = 0;
                    SettingViewModel.Instance().SaveSettingItems();
                }
                else if (radio.Name == "CloseTrayRadio")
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
                // On show, the radios are loaded from the saved modes. If a radio is routed to
                // MinRadio_Checked or CloseRadio_Checked, setting it true writes the same value
                // back and saves again. For example, `MinShowMode` 1 checks MinTrayRadio, which
                // stores 1 again. A mode outside 0 and 1 leaves both radios of its pair unchecked.
                if (Boolean.Parse(e.NewValue.ToString()))
                {
                    if (SettingViewModel.Instance().SettingItems != null)
                    {
                        MinTaskBarRadio.IsChecked = SettingViewModel.Instance().SettingItems.MinShowMode == 0;
                        MinTrayRadio.IsChecked = SettingViewModel.Instance().SettingItems.MinShowMode == 1;
                        CloseExitRadio.IsChecked = SettingViewModel.Instance().SettingItems.CloseShowMode == 0;
                        CloseTrayRadio.IsChecked = SettingViewModel.Instance().SettingItems.CloseShowMode == 1;
                    }
                    var audienceUpdate = ElvoNia.UpdateViewModel.Instance().AudienceUpdateInfo;
                    // The badge shows only when `iIsUpdate` is 1 and `iTipType` is 2. For example,
                    // `iIsUpdate` 1 with `iTipType` 1 collapses it, and so does a null update
                    // info.
                    if (audienceUpdate != null && audienceUpdate.iIsUpdate == 1 && audienceUpdate.iTipType == 2)
                    {
                        this.RefreshItemCtrl.ThirdIconVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.RefreshItemCtrl.ThirdIconVisibility = Visibility.Collapsed;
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
                // The wait comes before clearing `MouseInSettingWnd`, so the flag stays true for
                // 300 ms. A focus loss during that time does not hide the window. After the wait,
                // the window hides unless the pointer is on the settings button or the window has
                // focus.
                await Task.Delay(300);
                SettingViewModel.Instance().MouseInSettingWnd = false;
                if (!SettingViewModel.Instance().MouseInSettingBtn && !SettingViewModel.Instance().SettingWndFocused)
                    Hide();
            }
            catch (Exception)
            {
            }
        }

        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // Hides only when the pointer is outside the window. It then clears
                // `SettingWndFocused` so the next mouse-leave check can hide the window.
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
