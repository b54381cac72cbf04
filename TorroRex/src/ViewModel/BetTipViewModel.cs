using GalaSoft.MvvmLight;

namespace TorroRex.ViewModel
{
    public class BetTipViewModel:ViewModelBase
    {
        /// <summary>
        /// Each value selects one tip message shown after a bet or while waiting for its result.
        /// </summary>
        public enum TipShowModel
        {
            /// <summary>
            /// 下注成功
            /// </summary>
            TipModel_Success,
            /// <summary>
            /// 余额不足
            /// </summary>
            TipModel_NoMoney,
            /// <summary>
            /// 下注失败
            /// </summary>
            TipModel_Failed,
            /// <summary>
            /// 赔率已经发生变化
            /// </summary>
            TipModel_OddsChanged,
            /// <summary>
            /// 单笔下注上限超过奖池限额
            /// </summary>
            TipModel_OddsNoEnough,
            /// <summary>
            /// 未下注
            /// </summary>
            TipModel_NoBet,

            /// <summary>
            /// 等待竞猜结果
            /// </summary>
            TipModel_WaitForResult,
            /// <summary>
            /// 等待竞猜结果超时
            /// </summary>
            TipModel_ResultTimeout,

        }

        private TipShowModel _showModel;
        public TipShowModel ShowModel
        {
            get
            {
                return _showModel;
            }

            set
            {
                // Set raises PropertyChanged only when the value actually changes, so assigning
                // the same mode again does not refresh the bound view.
                Set("ShowModel", ref _showModel, value);
            }
        }
    }
}
