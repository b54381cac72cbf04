/*
 * Pop-up emoji picker bound to a fresh EmojiViewModel. It tracks whether the pointer is over it so
 * that losing focus hides it only from outside, and a click on an emoji hides it and raises
 * EmojiSelected with that entry's Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiriTix;

namespace DravaTor.SubLayout.ChatView.Expression
{
    /// <summary>
    /// EmojiPopWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmojiPopWindow : Window
    {

        private EmojiViewModel vm;

        public event EventHandler<string> EmojiSelected;
        /// <summary>
        /// Mouse enter and leave set this flag, so focus leaving while the pointer is over the
        /// window, such as during a click inside, does not hide it.
        /// </summary>
        private bool _bWinHover { get; set; }

        public EmojiPopWindow()
        {
            InitializeComponent();

            vm = new EmojiViewModel();
            this.DataContext = vm;
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                _bWinHover = true;
            }
            catch
            {
            }
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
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

        private void EmojiItemSelect(Object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is hidden before the entry is read, so if the sender or its
                // DataContext has another type it still closes, and the swallowed exception means
                // no event fires.
                this.Hide();
                var button = sender as EmojiButton;
                var model = button.DataContext as YYEmojiEntry;
                var tag = model.Tag;
    
                if (this.EmojiSelected != null)
                {
                    this.EmojiSelected(this, tag);
                }
            }
            catch
            {
            }
        }
    }
}
