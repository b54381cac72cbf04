/*
 * Title-bar login area. Its text and button handlers open the login dialog or the registration
 * page, and it drops a PopupWin below loginBtn. The popup opens on click, or after the pointer has
 * stayed on the button for 300 ms. It is hidden 300 ms after the pointer leaves unless the
 * bLoginWinHover or bLoginWinFocus flag is set. Those flags live in the SubLoginViewModel obtained
 * from Instance(), which is also this control's DataContext.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENTERIX;
using MiriTix;
using Wup.Jce;
using GalaSoft.MvvmLight.Messaging;
using ElvoNia;

namespace DaldeVio.TitleBar.SubLogin
{
    /// <summary>
    /// SubLoginLayout.xaml 的交互逻辑
    /// </summary>
    public partial class SubLoginLayout : System.Windows.Controls.Grid
    {
        SubLoginViewModel vm;
        PopupWin popWin;
        public SubLoginLayout()
        {
            this.InitializeComponent();
            vm = SubLoginViewModel.Instance();
            this.DataContext = vm;
            //登录框
            popWin = new PopupWin();
            popWin.Owner = Window.GetWindow(this);
            popWin.UiOwner = loginBtn;        
        }

        public void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both login handlers open the same dialog, owned by the window containing this
                // control.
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
                Process p = new Process();
                // Opens the registration page by starting a process whose FileName is a web
                // address.
                p.StartInfo.FileName = "https://signup.example/p/reg/mobile.do";
                p.Start();
            }
            catch 
            {
                
            }
        }

        private void LoginedCtrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(!popWin.IsVisible)
                {
                    Point thisPoint = loginBtn.PointToScreen(new Point(0,0)); 
                    // The offset 360 - ActualWidth lines the popup's right edge up with the
                    // button's right edge, assuming a 360-wide popup. For example, screen X 1500
                    // at scale 1.25 with a 40-wide button gives Left = 1200 - 320 = 880. Top is 32
                    // below the button's top.
                    popWin.Left = ((thisPoint.X / CenterUtility.dDpiScale) - (360 - loginBtn.ActualWidth)); 
                    popWin.Top = (thisPoint.Y / CenterUtility.dDpiScale) + 32; 
                    popWin.Show(); 
                }
                // Marks the popup as focused so a later MouseLeave will not hide it.
                vm.bLoginWinFocus = true;
            }
            catch 
            {
                
            }
        }
        /// <summary>
        /// 进入按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LoginedCtrl_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The wait means a pointer just passing over the button opens nothing; only one
                // still inside after 300 ms does.
                await Task.Delay(300);
                Point mousePoint = Mouse.GetPosition(loginBtn);
                // Strict bounds exclude the button's edges, and the IsVisible check avoids
                // repositioning a popup already shown.
                if (mousePoint.X > 0 && mousePoint.Y > 0 && mousePoint.X < loginBtn.ActualWidth && mousePoint.Y < loginBtn.ActualHeight && !popWin.IsVisible)
                {
                    vm.bLoginBtnHover = true;
                    
                    Point point = loginBtn.PointToScreen(new Point(0,0));
                    popWin.Owner = Window.GetWindow(this);
                    popWin.Left = ((point.X / CenterUtility.dDpiScale) - (360 - loginBtn.ActualWidth));
                    popWin.Top = (point.Y / CenterUtility.dDpiScale) + 32;
                    popWin.Show();
                    
                }
            }
            catch 
            {
                
            }
        }
        /// <summary>
        /// 离开按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LoginedCtrl_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The delay gives the pointer time to move from the button onto the popup before
                // the hide decision is made.
                await Task.Delay(300);
                vm.bLoginBtnHover = false;
                // Hides only when neither the popup-hover nor the popup-focus flag holds.
                if(!vm.bLoginWinHover && !vm.bLoginWinFocus)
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
