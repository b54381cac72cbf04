/*
 * Pop-up window that shows the emoji grid from EmojiViewModel and reports the picked emoji through
 * EmojiSelected. It is hidden rather than closed, both on a pick and when keyboard focus leaves,
 * so its owner can reuse one instance. A hover flag, set by the mouse enter and leave handlers,
 * stops a focus loss from hiding the window while the pointer is still over it.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// EmojiPopWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmojiPopWindow : Window
    {
        public event EventHandler<string> EmojiSelected;

        private EmojiViewModel vm;

        private bool _bWinHover { get; set; }

        public EmojiPopWindow()
        {
            InitializeComponent();
            
            vm = new EmojiViewModel();
            this.DataContext = vm;
        }

        private void Window_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                _bWinHover = true;
            }
            catch
            {
            }
        }

        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                _bWinHover = false;
            }
            catch
            {
            }
        }

        
        private void Window_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (!_bWinHover)
                {
                    this.Hide();
                }
            }
            catch
            {
            }
        }

        private void emojiItemSelect(object sender, RoutedEventArgs e)
        {
            // Hides before reading the item, so the window goes away even if the sender is not a
            // Control or its DataContext is not a YYEmojiEntry; that failure is swallowed and no
            // event is raised.
            this.Hide();
            try
            {
                Control rr = sender as Control;
                YYEmojiEntry y = rr.DataContext as YYEmojiEntry;
                string sEmoji = y.Tag;
                EmojiSelected?.Invoke(this, sEmoji);
            }
            catch
            {
            }
        }
    }
}
