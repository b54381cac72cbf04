/*
 * Shows a small side window that slides out beside a given host window while fading in, and picks
 * the left or right side by how much room is left on the primary screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VelraNor.Views
{
    /// <summary>
    /// QRLoginAnimaWnd.xaml 的交互逻辑
    /// </summary>
    public partial class QRLoginAnimaWnd : Window
    {
        public QRLoginAnimaWnd()
        {
            InitializeComponent();
        }

        public void StartMovie(double left, double width)
        {
            try
            {
                DoubleAnimation moveAnima = new DoubleAnimation();
                // Taking left modulo the primary width keeps the test within one screen width.
                // Example with primary width 1920, own width 300 and host width 400: left 1500
                // gives 1500+400+20+300 = 2220 > 1920, so the window slides from 1260 to 1180 on
                // the left; left 200 gives 920, so it slides from 560 to 620 on the right.
                if(left % SystemParameters.PrimaryScreenWidth + width + 20 + this.Width > SystemParameters.PrimaryScreenWidth)
                {
                    moveAnima.From = left - 240;
                    moveAnima.To = left - this.Width - 20;
                }
                else
				{
                    moveAnima.From = left + width - 40;
                    moveAnima.To = left + width + 20;
                }
                // Both animations last 500 ms, so the slide and the fade from 0.1 to full opacity
                // end together.
                moveAnima.Duration = TimeSpan.FromMilliseconds(500);
                Storyboard.SetTarget(moveAnima, this);
                Storyboard.SetTargetProperty(moveAnima, new PropertyPath(Window.LeftProperty));

                DoubleAnimation opacityAnima = new DoubleAnimation();
                opacityAnima.From = 0.1;
                opacityAnima.To = 1.0;
                opacityAnima.Duration = TimeSpan.FromMilliseconds(500);
                Storyboard.SetTarget(opacityAnima, this);
                Storyboard.SetTargetProperty(opacityAnima, new PropertyPath(Window.OpacityProperty));

                Storyboard storyboard = new Storyboard();
                storyboard.Children.Add(moveAnima);
                storyboard.Children.Add(opacityAnima);
                this.BeginStoryboard(storyboard);

                Show();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
