/*
 * Runs a banner carousel for the game page whose banners all sit in one cell of an ItemsControl,
 * and the current one is shown by raising its container to the top and fading it in. The index
 * radios and the left and right arrows all set CurIndex on the GameViewModel picked up at Loaded,
 * then call AnimTo to bring that banner forward. Clicking a banner either opens an absolute http
 * or https link in the shell, or pulls three numbers out of its link text and navigates to that
 * live channel. Every handler swallows its own exceptions, so bad input just drops the click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DaldeVio.Audience.SubGame
{
    /// <summary>
    /// GamePageBanner.xaml 的交互逻辑
    /// </summary>
    public partial class GamePageBanner : UserControl
    {
        /// <summary>
        /// Read from DataContext at Loaded; it stays null when DataContext is not a GameViewModel,
        /// and the arrow handlers then return without doing anything.
        /// </summary>
        GameViewModel vm { get; set; }
        /// <summary>The banners share one cell: the current one is raised above the others, so it is the one shown and clicked.</summary>
        int topZIndex = 0;

        public GamePageBanner()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                vm = this.DataContext as GameViewModel;
            }
            catch
            {
            }
        }

        private void BannerIndexRadio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Control control = sender as Control;
                if (control != null)
                {
                    // The radio's Tag holds the banner index as text, for example "2". A missing
                    // or non-numeric Tag, or a vm that is still null, throws here, and the catch
                    // drops the click.
                    int index = int.Parse(control.Tag.ToString());
                    vm.CurIndex = index;
                    AnimTo();
                }
            }
            catch
            {
            }
        }

        private void AnimTo()
        {
            try
            {
                // ContainerFromIndex returns null when no container has been generated for that
                // index yet, so nothing is animated in that case.
                ContentPresenter cp = itemsCtrl.ItemContainerGenerator.ContainerFromIndex(vm.CurIndex) as ContentPresenter;
                DoubleAnimation da = new DoubleAnimation() { From = 0, To = 1, Duration = TimeSpan.FromSeconds(1) };
                if (cp == null)
                {
                    return;
                }
                // A pre-incremented counter always gives a z-index higher than any used before.
                // For example, after three switches the current banner sits at 3 above the others
                // at 1 and 2. The fade from 0 to 1 over one second then plays on top.
                Panel.SetZIndex(cp, ++topZIndex);
                cp.BeginAnimation(ContentPresenter.OpacityProperty, da);
            }
            catch
            {
            }
        }

        private void Left_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm == null)
                {
                    return;
                }
                // Wraps backwards. With 3 banners and CurIndex 0, the index becomes 2.
                if (vm.CurIndex <= 0)
                {
                    vm.CurIndex = vm.vBanners.Count - 1;
                }
                else
                {
                    vm.CurIndex--;
                }
                AnimTo();
            }
            catch
            {
            }
        }

        private void Right_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm == null)
                {
                    return;
                }
                // Wraps forwards. With 3 banners and CurIndex 2, the index becomes 0. Any index
                // past the end is also reset to 0.
                if (vm.CurIndex >= (vm.vBanners.Count - 1))
                {
                    vm.CurIndex = 0;
                }
                else
                {
                    vm.CurIndex++;
                }

                AnimTo();
            }
            catch
            {
            }
        }

        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                leftBtn.Visibility = Visibility.Visible;
                rightBtn.Visibility = Visibility.Visible;
            }
            catch
            {
            }
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                leftBtn.Visibility = Visibility.Collapsed;
                rightBtn.Visibility = Visibility.Collapsed;
            }
            catch
            {
            }
        }

        private void BannerImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement fe = sender as FrameworkElement;
                if (fe != null)
                {
                    ZENTERIX.BannerItem bi = fe.Tag as ZENTERIX.BannerItem;
                    // Only well-formed absolute URIs take this branch, and only http and https
                    // ones are opened. Other schemes are ignored.
                    if (Uri.IsWellFormedUriString(bi.sUrl, UriKind.Absolute))
                    {
                        Uri uri = new Uri(bi.sUrl, UriKind.Absolute);
                        if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                        {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
                        }
                    }
                    else
                    {
                        // Non-URI links are parsed by position. The first number runs from the
                        // first '=' to "&subid", the second from the next '=' to "&type", and the
                        // third from the last '=' to the end. For example,
                        // "x?a=12&subid=34&type=1&u=56" gives 12, 34 and 56. If a marker is
                        // missing, Substring or long.Parse throws and the click is dropped.
                        int nStart = bi.sUrl.IndexOf("=") + 1;
                        int nEnd = bi.sUrl.IndexOf("&subid");
                        string ssid = bi.sUrl.Substring(nStart, nEnd - nStart);
                        nStart = bi.sUrl.IndexOf("=", nEnd) + 1;
                        nEnd = bi.sUrl.IndexOf("&type");
                        string ssubid = bi.sUrl.Substring(nStart, nEnd - nStart);
                        nStart = bi.sUrl.LastIndexOf("=") + 1;
                        nEnd = bi.sUrl.Length;
                        string suid = bi.sUrl.Substring(nStart, nEnd - nStart);

                        // The three parsed numbers become the channel, subchannel and uid of the
                        // live room opened. The click is reported only after navigation returns
                        // without throwing.
                        CenterUtility.NavToPlay(new ZENTERIX.GameLiveInfo() { lChannelId = long.Parse(ssid), lSubchannel = long.Parse(ssubid), lUid = long.Parse(suid) });
                        MelreTia.Reporter.Instance().ClickReport("Category list/banner");
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
