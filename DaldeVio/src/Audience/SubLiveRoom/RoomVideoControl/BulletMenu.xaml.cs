/*
 * A popup menu that lets the viewer choose where bullet comments appear and how transparent they
 * are, storing each choice in the shared BulletViewModel singleton and setting its radio buttons
 * from that model's values. It hides itself when the main window moves or changes visibility, when
 * it loses keyboard focus while the pointer is outside it, and 300 ms after the pointer leaves
 * unless the pointer is then over the bullet button of the control given to SetVideoCtrl. The
 * leave handler relies on that control, so SetVideoCtrl belongs before the menu is first shown.
 * After a display-area change, the view model's bullet control is asked to CheckRowLine.
 */
using static DaldeVio.CenterUtility;
using DaldeVio.Audience.SubLiveRoom.RoomBullet;
using MiriTix;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaldeVio.Audience.SubLiveRoom.RoomVideoControl
{
    /// <summary>
    /// BulletMenu.xaml 的交互逻辑
    /// </summary>
    public partial class BulletSettingMenu : Window
    {
        /// <summary>
        /// Layout whose IsBulletBtnEnter flag the mouse-leave handler checks before hiding; it
        /// stays null until SetVideoCtrl is called.
        /// </summary>
        private VideoCtrlLayout videoCtrl = null;

        /// <summary>
        /// True from mouse enter until 300 ms after mouse leave; the keyboard-focus handler uses it
        /// to tell a click inside the menu from one outside.
        /// </summary>
        public bool IsMouseEnter { get; set; }

        public BulletSettingMenu()
        {
            InitializeComponent();
        }

        public void SetVideoCtrl(VideoCtrlLayout ctrl)
        {
            videoCtrl = ctrl;
        }

        /// <summary>
        /// Errors here are swallowed, so a failure while subscribing leaves the menu without the
        /// auto-hide on main-window changes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Window mainWnd = Application.Current.MainWindow;
                // With no main window, nothing is subscribed and only the radio states are synced.
                if (null != mainWnd)
                {
                    mainWnd.LocationChanged += MainWnd_LocationChanged;
                    mainWnd.IsVisibleChanged += MainWnd_IsVisibleChanged;
                }
                
                // The menu then opens showing the model's current view and transparency modes.
                refreshChecked();
            }
            catch (Exception)
            {
            }
        }

        private void MainWnd_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hide keeps this window instance, so it can be shown again; Close would end it.
            try
            {
                //父窗口可见性改变时隐藏菜单
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        private void MainWnd_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                //父窗口位置改变时隐藏菜单
                this.Hide();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on both show and hide, so the radios pick up any mode change made elsewhere while
        /// the menu was hidden.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            refreshChecked();
        }


        private void Window_MouseEnter(object sender, RoutedEventArgs e)
        {
            try
            {
                IsMouseEnter = true;
            }
            catch
            {
            }
        }

        private async void Window_MouseLeave(object sender, RoutedEventArgs e)
        {
            try
            {
                // The 300 ms pause gives the pointer time to reach the bullet button: if it gets
                // there within that time, IsBulletBtnEnter is true and the menu stays open. If
                // videoCtrl is null, the exception is swallowed and the menu is not hidden here.
                await Task.Delay(300);
                IsMouseEnter = false;

                //添加对弹幕按钮是否要隐藏的判断
                if (!videoCtrl.IsBulletBtnEnter)
                {
                    this.Hide();
                }
            }
            catch
            {

            }
        }

        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A click elsewhere closes the menu; one inside it (the pointer is over it) keeps it open.
            if (!IsMouseEnter)
                this.Hide();
        }

        /// <summary>
        /// 超满屏弹幕模式 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BulletGrateFullMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each click handler follows the same order: set the mode, re-sync every radio
                // from the model, then call CheckRowLine for the new mode.
                BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Full_EX;

                refreshChecked();

                BulletViewModel.Instance().BulletCtrl.CheckRowLine();
            }
            catch { }
        }
        /// <summary>
        /// 满屏弹幕模式 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BulletFullMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Full;

                refreshChecked();

                BulletViewModel.Instance().BulletCtrl.CheckRowLine();
            }
            catch { }
        }
        /// <summary>
        /// 上半屏弹幕模式 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BulletUpPartMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Top;

                refreshChecked();

                BulletViewModel.Instance().BulletCtrl.CheckRowLine();
            }
            catch { }
        }
        /// <summary>
        /// 半屏弹幕模式 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BulletHalfMode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Half;

                refreshChecked();

                BulletViewModel.Instance().BulletCtrl.CheckRowLine();
            }
            catch { }
        }


        /// <summary>
        /// Chooses the mode from the sender's XAML Name and reports a click label for it. A name
        /// outside the four listed leaves the mode unchanged, yet CheckRowLine still runs.
        /// </summary>
        private void BulletMode_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any sender that is not an ImageTextRadio is ignored.
                var tabToggle = sender as ImageTextRadio;
                if (tabToggle == null) return;

                if (tabToggle.Name == "modeGreatFull")
                {
                    BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Full_EX;
                    Reporter.ClickReport("Live Room /Barrage set/Huge amounts of full screen");
                }
                else if (tabToggle.Name == "modeFull")
                {
                    BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Full;
                    Reporter.ClickReport("Live Room /Barrage set/full screen");
                }
                else if (tabToggle.Name == "modeHalf")
                {
                    BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Half;
                    Reporter.ClickReport("Live Room /Barrage set/half-screen");
                }
                else if (tabToggle.Name == "modeTop")
                {
                    BulletViewModel.Instance().ViewMode = BulletViewMode.Mode_Top;
                    Reporter.ClickReport("Live Room /Barrage set/up");
                }

                BulletViewModel.Instance().BulletCtrl.CheckRowLine();
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Same name-based dispatch for transparency. Here the report comes before the assignment,
        /// no CheckRowLine follows, and an unknown name changes nothing.
        /// </summary>
        private void TransMode_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var tabToggle = sender as ImageTextRadio;
                if (tabToggle == null) return;

                if (tabToggle.Name == "transLow")
                {
                    Reporter.ClickReport("Live Room /Barrage set/low");
                    BulletViewModel.Instance().TransparentMode = BulletTransparentMode.Alpha_Low;
                }
                else if (tabToggle.Name == "transMid")
                {
                    Reporter.ClickReport("Live Room /Barrage set/middle");
                    BulletViewModel.Instance().TransparentMode = BulletTransparentMode.Alpha_Mid;
                }
                else if (tabToggle.Name == "transHig")
                {
                    Reporter.ClickReport("Live Room /Barrage set/high");
                    BulletViewModel.Instance().TransparentMode = BulletTransparentMode.Alpha_Hig;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each radio is set from an equality test against the model, so each group ends with
        /// exactly one radio checked when the model holds one of the listed enum values, and none
        /// otherwise. Unlike the handlers, this method has no try block, so a null
        /// BulletViewModel.Instance() would throw to the caller.
        /// </summary>
        private void refreshChecked()
        {           
            modeTop.IsChecked = (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Top);
            modeHalf.IsChecked = (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Half);
            modeFull.IsChecked = (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Full);
            modeGreatFull.IsChecked = (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Full_EX);

            transLow.IsChecked = (BulletViewModel.Instance().TransparentMode == BulletTransparentMode.Alpha_Low);
            transMid.IsChecked = (BulletViewModel.Instance().TransparentMode == BulletTransparentMode.Alpha_Mid);
            transHig.IsChecked = (BulletViewModel.Instance().TransparentMode == BulletTransparentMode.Alpha_Hig);
        }
    }
}
