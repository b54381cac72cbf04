/*
 * Login area of the title bar. The login button and the login text both open the login dialog that
 * VelraNor.LoginServer provides, and the register text opens a web page. The LoginedCtrl handlers
 * show a popup window just below loginBtn. A click shows it at once. A hover shows it only if the
 * pointer is still inside the button 300 ms later. When the pointer leaves, the handler waits 300
 * ms and hides the popup only if the view model's popup-hover and popup-focus flags are both
 * false. Those flags live in the SubLoginViewModel singleton, which is also the data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Diagnostics;
using MiriTix;
using System.Threading.Tasks;

namespace DaldeVio.TitleBar
{
    /// <summary>
    /// SubLoginLayout.xaml 的交互逻辑
    /// </summary>
    public partial class SubLoginLayout : Grid
    {
        /// <summary>
        /// The process-wide SubLoginViewModel instance, so these flags are the same ones any other
        /// user of Instance() sees.
        /// </summary>
        SubLoginViewModel vm;
        /// <summary>
        /// One popup is created per layout and reused: the handlers only Show and Hide it, never
        /// recreate it.
        /// </summary>
        PopupWin popWin;
        public SubLoginLayout()
        {
            InitializeComponent();
            vm = SubLoginViewModel.Instance();
            DataContext = vm;
            popWin = new PopupWin();
            popWin.Owner = Window.GetWindow(this);
            popWin.UiOwner = loginBtn;
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window hosting this control, looked up at click time, is passed to the login
                // dialog; any exception is swallowed.
                VelraNor.LoginServer.Server.ShowLogin(Window.GetWindow(this));
            }
            catch
            {

            }
        }
        private void LoginText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                VelraNor.LoginServer.Server.ShowLogin(Window.GetWindow(this));
            }
            catch
            {

            }
        }
        private void RegisterText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Uses the URL as the process file name, which relies on shell execute (the .NET
                // Framework default for Process) to open it in the default browser.
                Process reg = new Process();
                reg.StartInfo.FileName = "https://register.example/p/reg/mobile.do";
                reg.Start();
            }
            catch
            {

            }
        }

        private void LoginedCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!popWin.IsVisible)
                {
                    Point postion = loginBtn.PointToScreen(new Point(0, 0));
                    // This places the popup's left edge (360 − button width) left of the button's
                    // left edge, dividing by the DPI scale first, and puts it 32 units lower.
                    // Example: screen X 1440, scale 1.5, width 40 gives 960 − 320 = 640.
                    popWin.Left = postion.X  / CenterUtility.dDpiScale - (360 - loginBtn.ActualWidth);
                    popWin.Top = postion.Y / CenterUtility.dDpiScale + 32;
                    popWin.Show();
                }

                // Set even when the popup was already open, so a later MouseLeave will not hide a
                // popup the user clicked on.
                vm.bLoginWinFocus = true;
            }
            catch
            {

            }
        }

        private async void LoginedCtrl_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The handler waits before checking, so a pointer merely passing over the button
                // does not open the popup.
                await Task.Delay(300);
                Point curP = Mouse.GetPosition(loginBtn);
                // The bounds test is strict, so a pointer exactly on the button's top or left edge
                // (0) counts as outside.
                if (curP.X > 0 && curP.Y > 0 && curP.X < loginBtn.ActualWidth && curP.Y < loginBtn.ActualHeight)
                {//坚守300毫秒后鼠标在按钮位置，显示
                    if (!popWin.IsVisible)
                    {
                        // The hover flag is raised only on this path, when the popup is actually
                        // being shown.
                        vm.bLoginBtnHover = true;

                        Point postion = loginBtn.PointToScreen(new Point(0, 0));
                        // Owner is set again here from the window that holds the control at hover
                        // time.
                        popWin.Owner = Window.GetWindow(this);
                        popWin.Left = postion.X / CenterUtility.dDpiScale - (360 - loginBtn.ActualWidth);
                        popWin.Top = postion.Y / CenterUtility.dDpiScale + 32;
                        popWin.Show();
                    }
                }
            }
            catch
            {

            }
        }

        private async void LoginedCtrl_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The same 300 ms delay as MouseEnter gives the pointer time to move from the
                // button onto the popup, which can set its own hover flag first.
                await Task.Delay(300);
                vm.bLoginBtnHover = false;
                // The popup is hidden only when neither the popup-hover flag nor the click-focus
                // flag is set.
                if (!vm.bLoginWinHover && !vm.bLoginWinFocus)
                {
                    popWin.Hide();
                }
            }
            catch
            {

            }
        }
    }
}
