/*
 * Speech box of the chat panel. It sends typed text through ChatViewModel.SendPublicMessage from
 * the send button or the Enter key, after a login check and an empty-text check. An emoji window,
 * created on first use, inserts the chosen code at the caret and is placed above the emoji button,
 * with screen pixels scaled by the DPI read through GDI. On load, the hosting window is handed to
 * the fans server.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ZENTERIX;
using Wup.Jce;
using DravaTor.SubLayout.ChatView.Expression;
using static VelraNor.LoginServer;
using System.Runtime.InteropServices;

namespace DravaTor.SubLayout.ChatView
{
    /// <summary>
    /// SpeakCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakCtrl : Grid
    {
        /// <summary>
        /// Created on the first Emoji_Click and reused afterwards, so its EmojiSelected handler is
        /// attached only once.
        /// </summary>
        EmojiPopWindow EmojiPopWnd;

        public SpeakCtrl()
        {
            InitializeComponent();
        }

        private void EmojiPopWnd_EmojiSelected(object sender, string e)
        {
            try
            {
                // Skips the insertion when the text would exceed MaxLength; the box still regains
                // focus. For example, with MaxLength 30, 28 typed characters and a 4-character
                // code, the total of 32 is refused.
                if ((txSpeak.Text + e).Length <= txSpeak.MaxLength)
                {
                    string txt = txSpeak.Text;
                    int index = txSpeak.SelectionStart;
                    // Inserts at the caret and moves the caret past the code, so several picks are
                    // added in order.
                    txt = txt.Insert(index, e);
                    txSpeak.Text = txt;
                    txSpeak.SelectionStart = (index + e.Length);
                }
                txSpeak.Focus();
            }
            catch { }
        }

        private async void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a login, the login window opens instead of sending.
                if (!VelraNor.LoginServer.Server.bLoginSucceed)
                {
                    //弹出登录窗口
                    VelraNor.LoginServer.Server.ShowLogin(Window.GetWindow(this));
                    return;
                }
                Control txs = sender as Control;
                // Disabled during the await to block double sends.
                txs.IsEnabled = false;
                string txta = txSpeak.Text;
                string txtb = txta.Replace(" ", "");
                // Text made only of spaces counts as empty; other whitespace is not removed.
                if (txta.Length == 0 || txtb.Length == 0)
                {
                    ZalroVik.LibMessageBox.Show("不能发送空信息!", false, "确定", "取消", 1);
                }
                else
                {
                    // The text is cleared only on success, so a failed send keeps the draft for
                    // another try.
                    var bCheck = await ChatViewModel.Instance().SendPublicMessage(txta);
                    if (bCheck)
                    {
                        //删除内容
                        txSpeak.Text = "";
                    }
                }
                txs.IsEnabled = true;
                txSpeak.Focus();
            }
            catch
            {
                // Re-enables the button if an exception is thrown during the await.
                if (sender is Control c) c.IsEnabled = true;
            }
        }

        private void NoLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //弹出登录窗口
                VelraNor.LoginServer.Server.ShowLogin(Window.GetWindow(this));
            }
            catch
            {
            }
        }

        private async void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter sends only when the box has focus and the user is logged in; unlike
                // Send_Click, no login window opens otherwise.
                if (e.Key == Key.Return
                    && txSpeak.IsFocused
                    && VelraNor.LoginServer.Server.bLoginSucceed)
                {
                    // The box itself is disabled during the send, so a second Enter cannot start
                    // another one.
                    txSpeak.IsEnabled = false;

                    string txta = txSpeak.Text;
                    string txtb = txta.Replace(" ", "");

                    if (txta.Length == 0 || txtb.Length == 0)
                    {
                        ZalroVik.LibMessageBox.Show("不能发送空信息!", false, "确定", "取消", 1);
                    }
                    else
                    {
                        var bCheck = await ChatViewModel.Instance().SendPublicMessage(txta);
                        if (bCheck)
                        {
                            //删除内容
                            txSpeak.Text = "";
                        }
                    }
                    txSpeak.IsEnabled = true;
                    txSpeak.Focus();
                }
            }
            catch (Exception ex)
            {
                txSpeak.IsEnabled = true;
            }
        }

        private void Emoji_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (EmojiPopWnd == null)
                {
                    EmojiPopWnd = new EmojiPopWindow();
                    EmojiPopWnd.Owner = Window.GetWindow(this);
                    EmojiPopWnd.EmojiSelected += EmojiPopWnd_EmojiSelected;
                }

                // PointToScreen gives device pixels, which are divided by the DPI factor to get
                // the window's position units. For example, at factor 1.5 a button at screen X 600
                // puts Left at 600 / 1.5 - 13 = 387.
                var pdp = EmojiBtn.PointToScreen(new Point(0, 0));

                EmojiPopWnd.Owner = Window.GetWindow(this);

                double dpi = GetDPI();
                EmojiPopWnd.Left = pdp.X / (dpi) - 13;
                // Places the window above the button, with a gap of 10 units, using the window's
                // Height.
                EmojiPopWnd.Top = pdp.Y / (dpi) - EmojiPopWnd.Height - 10;
                EmojiPopWnd.Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Native calls used only by GetDPI.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("User32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("Gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hDc, int nIndex);

        /// <summary>
        /// Returns the screen's dots per inch divided by 96, so 120 gives 1.25. Falls back to 1.0
        /// when no device context is obtained or a call throws.
        /// </summary>
        double GetDPI()
        {
            try
            {
                //获取屏幕DPI
                //96f表示无缩放
                //120f表示125% 缩放
                //144f表示150% 缩放
                IntPtr hdc = GetDC(IntPtr.Zero);
                if (hdc != IntPtr.Zero)
                {
                    int ret_val = GetDeviceCaps(hdc, 88);
                    // Releases the screen device context right after the read.
                    ReleaseDC(IntPtr.Zero, hdc);
                    // Emoji_Click applies this same factor to both X and Y.
                    return ret_val / 96.0f;
                }
            }
            catch (Exception ex)
            { }
            return 1.0f;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands the hosting window to the fans server once the control is in the tree,
                // because Window.GetWindow needs that.
                ZenterixFans.ZenterixFansServer.Instance().SetParentWnd(Window.GetWindow(this));
            }
            catch (Exception ex)
            {

            }
        }

    }





}
