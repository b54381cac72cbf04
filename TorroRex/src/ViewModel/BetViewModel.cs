/*
 * Holds the wallet balance and remaining-bean figures for the bet window and sends the three
 * betting requests. Each request method reads the user id, channel ids and presenter id from the
 * shared GambleViewModel singleton and returns early when any of them is unset. Wallet and bean
 * answers are stored in bindable properties only when the server returns code 0, so a failed call
 * keeps the last good value. CheckStake compares against WalletInfo, so a wallet query must have
 * succeeded before it is used.
 */
using System;
using GalaSoft.MvvmLight;

namespace TorroRex.ViewModel
{
    class BetViewModel:ViewModelBase
    {
        /// <summary>
        /// Null until the first successful wallet query, and CheckStake reads it directly.
        /// </summary>
        private ZENTERIX.QueryPackageRsp _walletInfo;
        private ZENTERIX.GetRemainBeanNumRsp _remainBeanInfo;
        public ZENTERIX.QueryPackageRsp WalletInfo
        {
            get
            {
                return _walletInfo;
            }

            set
            {
                Set("WalletInfo", ref _walletInfo, value);
            }
        }

        public ZENTERIX.GetRemainBeanNumRsp RemainBeanInfo
        {
            get
            {
                return _remainBeanInfo;
            }

            set
            {
                Set("RemainBeanInfo", ref _remainBeanInfo, value);
            }
        }

        /// <summary>
        /// The local check of a stake typed in BetWindow: the amount to send, or 0 when it is empty
        /// and -1 when it is above the wallet balance (both refused, nothing is sent).
        /// </summary>
        public int CheckStake(string SilverStr)
        {
            // A null argument throws here, and surrounding spaces are dropped, so " 300 " is read
            // as 300.
            SilverStr = SilverStr.Trim();
            if (SilverStr.Length == 0)
            {
                return 0;
            }
            // The key filter lets only digits in; a value past Int32 range throws to the caller.
            int BetNum = Convert.ToInt32(SilverStr);
            // A stake equal to the balance passes. With a balance of 500, "500" returns 500 and
            // "600" returns -1. A null WalletInfo throws here.
            return BetNum > WalletInfo.iItemWhiteBeanCount ? -1 : BetNum;
        }

        /// <summary>
        /// 请求用户钱包信息接口
        /// </summary>
        public async  System.Threading.Tasks.Task ReqWalletInfoAsync()
        {
            try
            {
                // PresenterUid is required here too even though the wallet request does not send
                // it. Returning early leaves WalletInfo unchanged.
                if (GambleViewModel.Instance().ClientNet == null || GambleViewModel.Instance().PresenterUid == 0 || 
                    GambleViewModel.Instance().ChanTopSid == 0 || GambleViewModel.Instance().ChanSubSid == 0)
                {
                    return;
                }

                var req = new ZENTERIX.QueryPackageReq();
                req.tId = GambleViewModel.Instance().ClientNet.UserId;
                req.lTopSid = GambleViewModel.Instance().ChanTopSid;
                req.lSubSid = GambleViewModel.Instance().ChanSubSid;

                // Any exception during the await is caught below and leaves WalletInfo as it was.
                var rsp = await GambleViewModel.Instance().ClientNet.ReqDataAsync<ZENTERIX.QueryPackageReq, ZENTERIX.QueryPackageRsp>(req, "queryCardPackage", false, "gameui");

                if (rsp != null && rsp.iCode == 0)
                {
                    // Set raises the change notification so bound views refresh.
                    WalletInfo = rsp;
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// 请求用户剩余币个数
        /// </summary>
        public async System.Threading.Tasks.Task ReqRemainBeansNumAsync(int UnitId, int odds)
        {
            try
            {
                if (GambleViewModel.Instance().ClientNet == null || GambleViewModel.Instance().PresenterUid == 0 ||
                    GambleViewModel.Instance().ChanTopSid == 0 || GambleViewModel.Instance().ChanSubSid == 0)
                {
                    return;
                }

                // Unlike the wallet query, this request is tied to one presenter, bet unit and
                // odds value, so a different unit or odds needs a new call.
                var req = new ZENTERIX.GetRemainBeanNumReq();
                req.tId = GambleViewModel.Instance().ClientNet.UserId;
                req.lTopSid = GambleViewModel.Instance().ChanTopSid;
                req.lSubSid = GambleViewModel.Instance().ChanSubSid;
                req.lPid = GambleViewModel.Instance().PresenterUid;
                req.iUnitId = UnitId;
                req.iBetOdds = odds;


                var rsp = await GambleViewModel.Instance().ClientNet.ReqDataAsync<ZENTERIX.GetRemainBeanNumReq, ZENTERIX.GetRemainBeanNumRsp>(req, "getRemainBeanNum", false, "gameui");

                if (rsp != null && rsp.iCode == 0)
                {
                    RemainBeanInfo = rsp;
                }
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// 投注
        /// </summary>
        public async System.Threading.Tasks.Task<ZENTERIX.BuyBetRsp> ReqBuyBetAsync(int UnitId, int odds, int BetCount)
        {
            try
            {
                // A null return means either this guard stopped the call or the request threw, so
                // callers cannot tell the two apart.
                if (GambleViewModel.Instance().ClientNet == null || GambleViewModel.Instance().PresenterUid == 0 ||
                    GambleViewModel.Instance().ChanTopSid == 0 || GambleViewModel.Instance().ChanSubSid == 0)
                {
                    return null;
                }

                var req = new ZENTERIX.BuyBetReq();
                req.tId = GambleViewModel.Instance().ClientNet.UserId;
                req.lTopSid = GambleViewModel.Instance().ChanTopSid;
                req.lSubSid = GambleViewModel.Instance().ChanSubSid;
                req.lPid = GambleViewModel.Instance().PresenterUid;
                req.iUnitId = UnitId;
                req.iBetOdds = odds;
                // The display nick comes from the login server and is sent with the bet.
                req.sUserName = VelraNor.LoginServer.Server.sAudienceNick;
                // BetCount is sent as the stake amount, and nothing in this method checks it.
                req.iExchangeAmount = BetCount;


                var rsp = await GambleViewModel.Instance().ClientNet.ReqDataAsync<ZENTERIX.BuyBetReq, ZENTERIX.BuyBetRsp>(req, "buyBet", false, "gameui");
                // The response is returned whatever its iCode, so the caller must check the code
                // itself, unlike the two query methods.
                return rsp;
            }
            catch (System.Exception ex)
            {
            }

            return null;
        }
    }
}
