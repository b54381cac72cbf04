/*
 * Handles a bet on one side of a gamble. The caller runs Initialize with the side's id, name and
 * odds before Show. On load, the window fetches wallet and remaining-bean data through
 * BetViewModel and creates a tip window that it owns. The amount box takes only digit keys and
 * shows an estimated profit. BetButton_Click checks the state, sends the bet and handles the
 * response code: it shows a tip, may adopt new odds and a new button caption, and then refreshes
 * the remaining beans. The window closes itself on logout and whenever a LocalSettleInfo message
 * arrives through the MVVM Light messenger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalroVik;
using ZENTERIX;
using GarteNo;

namespace TorroRex.Views
{
    public partial class BetWindow
    {
        private ViewModel.BetViewModel BetVM = null;
        private int GambleUnitId = 0;
        /// <summary>
        /// Odds in tenths, so 15 means 1:1.5. After a response with code 0 it is replaced by the
        /// server's next best odds.
        /// </summary>
        private int BetUnitOdds = 0;
        private string GambleUnitName = "";
        /// <summary>
        /// Created at the end of Window_Loaded, so it is null until loading finishes.
        /// </summary>
        private BetTipWindow TipWnd = null;

        public BetWindow()
        {
            try
            {
                InitializeComponent();
                BetVM = new ViewModel.BetViewModel();
                this.DataContext = BetVM;

                // Any LocalSettleInfo broadcast closes this window while it is visible. The
                // registration is keyed to this window instance.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Model.LocalSettleInfo>(this,
                                    (Model.LocalSettleInfo info) =>
                                    {
                                        if (this.IsVisible)
                                            this.Close();
                                    });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only stores the values. Window_Loaded and the bet handlers read them, so this must run
        /// before Show.
        /// </summary>
        public void Initialize(int UnitId, string UnitName, int BetOdds)
        {
            try
            {
                GambleUnitId = UnitId;
                GambleUnitName = UnitName;
                BetUnitOdds = BetOdds;
            }
            catch (Exception ex)
            {
            }
        }

        #region 页面控制

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
                // Brings the application's main window back to the front after this one closes.
                Application.Current.MainWindow.Activate();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A logout while the window is loaded closes it.
                VelraNor.LoginServer.Server.EventLoginOut += new EventHandler<object>(Server_EventLoginOut);
                UnitNameLabel.Content = GambleUnitName;
                SilverTBox.Focus();
                if (BetVM != null)
                {
                    // Awaits the wallet first, then the remaining beans for this side at the
                    // current odds. If either request throws, the catch skips the lines below and
                    // TipWnd stays null.
                    await BetVM.ReqWalletInfoAsync();
                    await BetVM.ReqRemainBeansNumAsync(GambleUnitId, BetUnitOdds);
                }
                TipWnd = new BetTipWindow();
                TipWnd.Owner = this;
            }
            catch (Exception ex)
            {
            }
        }

        #region 监听登录状态

        private void Server_EventLoginOut(object sender, object e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        private void RechargeLabel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DradaNo.RechargeServer.Instance().ShowRechargeWnd();
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz/Bohnanza/charge");
            }
            catch (Exception ex)
            {
            }
        }

        private void BetAllLabel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz/Bohnanza/all-in");
                LogUtility.MainLog.Info("Bet All Button Clicked");
                if (BetVM == null || BetVM.WalletInfo == null || BetVM.RemainBeanInfo == null)
                {
                    LogUtility.MainLog.Error("BetVM Is Invaild");
                    return;
                }
                // The all-in amount is the smaller of the user's silver beans and the pool's
                // buy-all limit. For example, 500 beans with a limit of 300 gives 300. Setting the
                // text raises TextChanged, which recomputes the profit.
                Int32 BetNum = Math.Min(BetVM.WalletInfo.iItemWhiteBeanCount, BetVM.RemainBeanInfo.iBuyAllNum);
                SilverTBox.Text = BetNum.ToString();
                
            }
            catch (Exception ex)
            {
            }
        }

        #region 数据输入限制

        private void SilverTBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string BetStr = SilverTBox.Text.Trim();
                long BetNum = 0;

                // Empty input, "0" or text that does not parse as a long clears both the box and
                // the profit. Clearing the box raises TextChanged again with empty text, which
                // ends in this same branch.
                if (BetStr.Length == 0 || BetStr == "0" || !long.TryParse(BetStr, out BetNum))
                {
                    SilverTBox.Text = "";
                    ProfitLabel.Content = "0";
                    return;
                }

                // Estimated profit is amount × odds/10 × 0.95, truncated. For example, 100 beans
                // at odds 15 give 100 × 1.5 × 0.95 = 142.5, shown as 142.
                Int64 Num = (Int64)(Convert.ToInt64(BetStr) * (1.0 * BetUnitOdds / 10) * 0.95);
                ProfitLabel.Content = Num.ToString();
            }
            catch (Exception ex)
            {
            }
        }

        private async void BetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MelreTia.Reporter.Instance().ClickReport("Live Room/quiz/Bohnanza/confirm");
                // The button is disabled for the whole request sequence. Each early return below
                // enables it again.
                BetBtn.IsEnabled = false;

                if (BetVM == null || BetVM.WalletInfo == null || BetVM.RemainBeanInfo == null)
                {
                    LibMessageBox.Show("数据请求异常，请稍后重试！");
                    BetBtn.IsEnabled = true;
                    return;
                }

                Model.LocalGambleInfo info = ViewModel.GambleViewModel.Instance().GetGambleInfoByUnitID(GambleUnitId);
                if (info == null)
                {
                    LibMessageBox.Show("未能找到竞猜信息，请稍后重试！");
                    BetBtn.IsEnabled = true;
                    return;
                }

                // Bets are sent only while GambleState is 1. Any other value shows the
                // paused-or-ended message.
                if (info.GambleState != 1)
                {
                    BetBtn.IsEnabled = true;
                    LibMessageBox.Show("该场竞猜已处于暂停或者结束状态，不能种豆！");
                    return;
                }

                // The code treats a result of 0 as empty input and a negative result as too few
                // beans (the NoMoney tip). A positive result is the amount sent.
                Int32 BetNum = BetVM.CheckStake(SilverTBox.Text);
                if (BetNum == 0)
                {
                    BetBtn.IsEnabled = true;
                    LibMessageBox.Show("种豆数为空，请重新输入！");
                    SilverTBox.Focus();
                    return;
                }

                // All tips below are placed from this window's top-left corner.
                Point LT = new Point(Left, Top);
                if(BetNum < 0)
                {
                    if(TipWnd != null)
                    {
                        TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_NoMoney, LT);
                    }
                    BetBtn.IsEnabled = true;
                    return;
                }

                // If the gamble view model does not report a bet for this unit id, the NoBet tip
                // is shown and no request is sent.
                if (!ViewModel.GambleViewModel.Instance().IsBetExisted(GambleUnitId))
                {
                    if (TipWnd != null)
                    {
                        TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_NoBet, LT);
                    }
                    BetBtn.IsEnabled = true;
                    return;
                }

                // The waiting tip stays visible while the buy request is awaited.
                TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_WaitForResult, LT);

                BuyBetRsp BetRsp = await BetVM.ReqBuyBetAsync(GambleUnitId, BetUnitOdds, BetNum);

                // A null response, or this window having closed during the await, shows the Failed
                // tip.
                if (BetRsp == null || !IsVisible)
                {
                    if (TipWnd != null)
                    {
                        TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_Failed, LT);
                    }
                    BetBtn.IsEnabled = true;
                    return;
                }

                // Refreshes the wallet after any response so the shown balance includes the bet.
                await BetVM.ReqWalletInfoAsync();

                switch (BetRsp.iCode)
                {
                    // Code 0 has three outcomes. If nothing was exchanged, the odds changed: the
                    // new odds are adopted and the button asks the user to accept them. If only
                    // part was exchanged, the shortfall tip is shown and the box gets the unplaced
                    // amount; for example, 300 staked with 100 failed leaves 100. If all of it was
                    // exchanged, the success tip is shown and the box is cleared.
                    case 0:
                        if (BetRsp.iSuccessExchangeAmount == 0)
                        {
                            if (TipWnd != null)
                            {
                                TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_OddsChanged, LT);
                            }
                            BetUnitOdds = BetRsp.iNestBestOdds;
                            BetBtn.Content = "接受并种豆";
                        }
                        else if (BetRsp.iFailedExchangeAmount != 0)
                        {
                            if (TipWnd != null)
                            {
                                TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_OddsNoEnough, LT, BetRsp);
                            }
                            BetUnitOdds = BetRsp.iNestBestOdds;
                            // With next odds of 0 there is nothing to accept, so the caption falls
                            // back to plain confirm.
                            BetBtn.Content = BetUnitOdds == 0 ? "确认种豆" : "接受并种豆";
                            SilverTBox.Text = BetRsp.iFailedExchangeAmount.ToString();
                        }
                        else
                        {
                            if (TipWnd != null)
                            {
                                TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_Success, LT);
                            }
                            BetUnitOdds = BetRsp.iNestBestOdds;
                            BetBtn.Content = "确认种豆";
                            SilverTBox.Text = "";
                        }
                        break;
                    // Codes 13 and any unknown code show the Failed tip, and 12 shows NoMoney.
                    // None of the non-zero codes change BetUnitOdds.
                    case 13:
                        if (TipWnd != null)
                        {
                            TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_Failed, LT);
                        }
                        break;
                    case 12:
                        if (TipWnd != null)
                        {
                            TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_NoMoney, LT);
                        }
                        break;
                    case 30003:
                        // The blacklist notice appears in a modal message box instead of the tip
                        // window.
                        LibMessageBox.Show("对不起，你已被列入黑名单，请联系客服。");
                        break;
                    default:
                        if (TipWnd != null)
                        {
                            TipWnd.ShowByTipMode(ViewModel.BetTipViewModel.TipShowModel.TipModel_Failed, LT);
                        }
                        break;
                }

                // Re-fetches the remaining beans at the possibly updated odds. When the odds have
                // become 0, the button stays disabled, so no further bet can be sent.
                await BetVM.ReqRemainBeansNumAsync(GambleUnitId, BetUnitOdds);
                BetBtn.IsEnabled = BetUnitOdds == 0 ? false : true;
            }
            catch (Exception ex)
            {
            }
        }

        private void SilverTBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Lets through numpad digits, top-row digits typed without Shift, Backspace,
                // Delete, Left and Right. Every other key is marked handled and swallowed.
                if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                    (e.Key >= Key.D0 && e.Key <= Key.D9 &&
                    !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift)) ||
                   e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion
    }
}
