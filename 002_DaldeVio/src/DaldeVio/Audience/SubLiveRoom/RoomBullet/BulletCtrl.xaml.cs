/*
 * Shows scrolling comment text over the live room using a fixed pool of 100 TextBlocks on one
 * canvas. A render-priority timer shifts the whole canvas left 4 pixels every 40 ms, and new texts
 * are placed just past the right edge in the canvas's shifted coordinates. The shared
 * BulletViewModel feeds batches through BulletAction, and visibility changes switch message
 * reception and the timer on or off.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    /// <summary>
    /// BulletCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class BulletCtrl : UserControl
    {
        Random rnd = new Random();
        double dTransformX = 0;
        /// <summary>
        /// Not started here; UserControl_IsVisibleChanged starts it when the control becomes
        /// visible.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Render);

        List<TextBlock> tsList = new List<TextBlock>();
        int index = 0;

        public BulletCtrl()
        {
            InitializeComponent();
            this.DataContext = BulletViewModel.Instance();
            BulletViewModel.Instance().BulletAction = InsertBullet;
            // InsertBullet reuses these blocks in turn, so a new text overwrites the oldest one.
            for (int i = 0; i < 100; i++)
            {
                TextBlock tb = new TextBlock();
                tb.Foreground = Brushes.White;
                tb.Opacity = 0.9;
                tb.FontSize = 22;
                tsList.Add(tb);
                cv.Children.Add(tb);
            }

            timer.Interval = TimeSpan.FromMilliseconds(40);
            timer.Tick += OnBulletTick;
        }
        private void OnBulletTick(object sender, EventArgs e)
        {
            try
            {
                dTransformX -= 4;
                TranslateTransform t = new TranslateTransform() { X = dTransformX, Y = 0 };
                cv.RenderTransform = t;
            }
            catch { }
        }
        private void InsertBullet(List<string> ls)
        {
            try
            {
                int tempCount = 0;
                foreach (var s in ls)
                {
                    // Only the first three strings of a batch are shown: tempCount 0, 1 and 2
                    // pass, and the fourth returns.
                    if (tempCount++ > 2) return;
                    int tmpIndex = (index++) % 100;
                    tsList[tmpIndex].Text = s;
                    // Subtracting dTransformX cancels the canvas shift: after 100 ticks
                    // dTransformX is -400, so Left is 400 + width + 0 to 149, which appears 0 to
                    // 149 px past the right edge.
                    Canvas.SetLeft(tsList[tmpIndex], -dTransformX + cv.ActualWidth + rnd.Next() % 150);
                    Canvas.SetTop(tsList[tmpIndex], rnd.Next() % (cv.ActualHeight - 15));
                }
            }
            catch { }
        }
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                BulletViewModel.Instance().SetRecvMsg(bool.Parse(e.NewValue.ToString()));

                // Hiding stops the scroll, resets the shift to 0 and blanks every block, so stale
                // text does not reappear when the control is shown again.
                if (!bool.Parse(e.NewValue.ToString()))
                {
                    timer.Stop();
                    TranslateTransform t = new TranslateTransform() { X = 0, Y = 0 };
                    cv.RenderTransform = t;

                    //清除弹幕
                    foreach (var tb in tsList)
                        tb.Text = "";
                }
                else
                {
                    if(!timer.IsEnabled)
                        timer.Start();
                }
            }
            catch { }
        }
    }
}
