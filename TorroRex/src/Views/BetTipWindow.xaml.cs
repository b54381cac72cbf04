/*
 * Shows a short-lived tip popup that BetWindow raises after bet attempts. The ShowModel of its
 * BetTipViewModel selects which message the view presents. ShowByTipMode places the popup relative
 * to a point it is given. It also fills in the odds-shortfall text when that mode is chosen, shows
 * the window and restarts a 10-second timer. The timer's tick hides the window rather than closing
 * it, so the same instance can be shown again. A recharge link opens an account page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;

namespace TorroRex.Views
{
    public partial class BetTipWindow : Window
    {
        private ViewModel.BetTipViewModel TipVM = null;
        /// <summary>
        /// One-shot countdown: the tick stops the timer before hiding, so it fires once for each
        /// show.
        /// </summary>
        private DispatcherTimer ShowTimer = null;

        public BetTipWindow()
        {
            InitializeComponent();

            TipVM = new ViewModel.BetTipViewModel();
            this.DataContext = TipVM;

            ShowTimer = new DispatcherTimer();
            ShowTimer.Interval = TimeSpan.FromSeconds(10);
            ShowTimer.Tick += new EventHandler(ShowTimer_Tick);
        }

        #region 显示和隐藏

        /// <summary>
        /// Uses Hide and not Close, which keeps the window usable for the next ShowByTipMode.
        /// </summary>
        private void ShowTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ShowTimer.Stop();
                if (this.IsVisible)
                {
                    this.Hide();
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel model, Point OwnerLT, ZENTERIX.BuyBetRsp BetInfo = null)
        {
            try
            {
                if (TipVM != null)
                {
                    TipVM.ShowModel = model;
                }

                double Rate = ViewModel.GambleViewModel.Instance().GetDPI();
                // Worked example: an owner corner at (200, 400) places the tip at (218, 351).
                Left = OwnerLT.X + 18;
                Top = OwnerLT.Y - 49;

                if (model == ViewModel.BetTipViewModel.TipShowModel.TipModel_OddsNoEnough)
                    SetOddsNoEnoughLabelConent(BetInfo);

                this.Show();
                // Stopping and then starting resets the countdown. Repeated calls therefore keep
                // the tip up for a full 10 seconds after the last one.
                if (ShowTimer != null)
                {
                    if (ShowTimer.IsEnabled)
                        ShowTimer.Stop();
                    ShowTimer.Start();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void SetOddsNoEnoughLabelConent(ZENTERIX.BuyBetRsp BetInfo)
        {
            try
            {
                if (BetInfo == null)
                    return;

                // A non-zero next best odds means the unplaced beans can still be staked, so the
                // text asks whether to stake them at those odds. Zero means the rest were refunded
                // because the pool was short. Odds are stored in tenths: an iBetOdds of 15 prints
                // as 1.5.
                if (BetInfo.iNestBestOdds != 0)
                {
                    string str = string.Format("您的{0}银豆已按照1:{1}种豆，剩余的{2}银豆是否按照1:{3}种豆？",
                                               BetInfo.iSuccessExchangeAmount, BetInfo.iBetOdds / 10.0,
                                               BetInfo.iFailedExchangeAmount, BetInfo.iNestBestOdds / 10.0);
                    OddsNoEnoughTB.Text = str;
                }
                else
                {
                    string str = string.Format(
                                    "您的{0}银豆已按照1:{1}种豆，剩余的{2}银豆由于开猜豆池不够已经退回！",
                                    BetInfo.iSuccessExchangeAmount, BetInfo.iBetOdds / 10.0,
                                    BetInfo.iFailedExchangeAmount);
                    OddsNoEnoughTB.Text = str;
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        private void Recharge_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string url = VelraNor.LoginServer.Server.GetWebTokenUrl("http://account.example/?evt=recharge");
                // An empty URL skips the launch.
                if (url.Length != 0)
                {
                    Process.Start(new ProcessStartInfo(url));
                }
            }
            catch (Exception)
            {

            }
        }

    }
}
