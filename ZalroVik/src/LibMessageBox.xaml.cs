/*
 * Shows a modal message dialog through static methods, each of which builds a fresh window, fills
 * in its text and buttons, blocks on ShowDialog, and then reads the result. The static msgbox
 * field holds the open window and acts as a guard: while it is non-null, every show method returns
 * false without showing anything, and both the normal path and the catch reset it to null
 * afterwards. The icon images are loaded once into TipImage and shared by later dialogs. The OK
 * handler sets bRet to true and the close handler sets it to false, and Show and ShowWithNoParent
 * return that value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace ZalroVik
{
    public partial class LibMessageBox : Window
    {
        /// <summary>
        /// The one dialog currently open, or null when none is showing; it is shared by all the
        /// static show methods.
        /// </summary>
        private static LibMessageBox msgbox = null;
        /// <summary>
        /// Icon images keyed by IconType 1 to 3, filled by LoadTipImage and never cleared.
        /// </summary>
        private static Dictionary<int, BitmapImage> TipImage = new Dictionary<int, BitmapImage>();
        /// <summary>
        /// Result of the dialog. It is true only after BtnOk_Click, and false on a fresh window or
        /// after CloseBtn_Click.
        /// </summary>
        public bool bRet{get;set;}

        /// <summary>
        /// The icon of a dialog by level; the value is the IconType number. Info is 1, the icon the
        /// other copy of SpeakCtrl (DravaTor) passes for the same message.
        /// </summary>
        public enum MessageLevel { Info = 1 }

        private LibMessageBox()
        {
            InitializeComponent();
        }

        public static bool Show(string MsgText, bool bCancelVisble = true, string OkContent = "确定", string CancelContent = "取消", int IconType = 1)
        {
            bool bRet = false;

            try
            {
                // The images are loaded on the first Show call only, so ShowOnce and
                // ShowWithNoParent do not trigger the load.
                if (TipImage.Count == 0)
                {
                    LoadTipImage();
                }

                if (msgbox == null)
                {
                    msgbox = new LibMessageBox();
                    msgbox.Owner = Application.Current.MainWindow;
                    // Collapsed removes the cancel button from the layout, unlike the Hidden used
                    // by ShowOnce and ShowWithNoParent.
                    msgbox.BtnCancel.Visibility = bCancelVisble == true ? Visibility.Visible : Visibility.Collapsed;
                    msgbox.MsgBlock.Text = MsgText;
                    msgbox.BtnOk.Content = OkContent;
                    msgbox.BtnCancel.Content = CancelContent;
                    // Any IconType outside 1 to 3 leaves whatever icon the window markup sets. For
                    // example, 0 shows no image from TipImage.
                    if (IconType >= 1 && IconType <= 3)
                    {
                        msgbox.TipIcon.Source = TipImage[IconType];
                    }
                    // ShowDialog blocks until a button handler closes the window, so bRet is read
                    // only after the user has answered.
                    msgbox.ShowDialog();
                    bRet = msgbox.bRet;
                    msgbox = null;
                }
            }
            catch (System.Exception ex)
            {
                // The failed dialog must not block every later one.
                msgbox = null;
                Debug.Assert(false, ex.Message);
            }

            return bRet;
        }

        public static bool Show(string MsgText, bool bCancelVisble, string OkContent, string CancelContent, MessageLevel Level)
        {
            // Converts the level to its number, so Info passes IconType 1.
            return Show(MsgText, bCancelVisble, OkContent, CancelContent, (int)Level);
        }

        private static void LoadTipImage()
        {
            try
            {
                TipImage.Add(1, new BitmapImage(new Uri("pack://application:,,,/ZalroVik;Component/Images/warning_red.png")));
                TipImage.Add(2, new BitmapImage(new Uri("pack://application:,,,/ZalroVik;Component/Images/warning_blue.png")));
                TipImage.Add(3, new BitmapImage(new Uri("pack://application:,,,/ZalroVik;Component/Images/warning_green.png")));
            }
            catch (System.Exception ex)
            {
                Debug.Assert(false, ex.Message);
            }
        }


        /// <summary>
        /// Lets the user drag the borderless dialog by pressing anywhere that child controls do not
        /// handle.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);

                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch (System.Exception ex)
            {
                Debug.Assert(false, ex.Message);
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bRet = false;
                this.Close();
            }
            catch (System.Exception ex)
            {
                Debug.Assert(false, ex.Message);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bRet = true;
                this.Close();
            }
            catch (System.Exception ex)
            {
                Debug.Assert(false, ex.Message);
            }
        }

        // 是否再也不显示标识
        public static bool ShowOnce(string MsgText)
        {
            bool bRet = false;

            try
            {
                if (msgbox == null)
                {
                    msgbox = new LibMessageBox();
                    msgbox.Owner = Application.Current.MainWindow;
                    // There is only an OK button, so the return value reports the check box rather
                    // than which button was pressed.
                    msgbox.BtnCancel.Visibility = Visibility.Hidden;
                    msgbox.NoMoreCkeckBox.Visibility = Visibility.Visible;
                    msgbox.MsgBlock.Text = MsgText;
                    msgbox.ShowDialog();
                    // IsChecked is a nullable bool, so null and false both leave the result false.
                    if (msgbox.NoMoreCkeckBox.IsChecked != null)
                    {
                        if (msgbox.NoMoreCkeckBox.IsChecked == true)
                        {
                            bRet = true;
                        }
                    }
                    msgbox = null;
                }
            }
            catch (System.Exception ex)
            {
                // The failed dialog must not block every later one.
                msgbox = null;
                Debug.Assert(false, ex.Message);
            }

            return bRet;
        }

        public static bool ShowWithNoParent(string MsgText)
        {
            bool bRet = false;

            try
            {
                if (msgbox == null)
                {
                    // No Owner is set here, so the dialog can be shown without
                    // Application.Current.MainWindow being assigned.
                    msgbox = new LibMessageBox();
                    msgbox.BtnCancel.Visibility = Visibility.Hidden;
                    msgbox.MsgBlock.Text = MsgText;
                    msgbox.ShowDialog();
                    // Returns true only when OK was pressed.
                    bRet = msgbox.bRet;
                    msgbox = null;
                }
            }
            catch (System.Exception ex)
            {
                // The failed dialog must not block every later one.
                msgbox = null;
                Debug.Assert(false, ex.Message);
            }

            return bRet;
        }
    }
}
