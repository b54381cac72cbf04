using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RenriTro.ViewModel;
using ZENTERIX;

namespace RenriTro.GiftEffect
{
    /// <summary>
    /// The gift banner over the chat: every few seconds it shows the next gift push that
    /// PropSeverViewModel.GiftEffectVM holds, and hides itself when none waits.
    /// </summary>
    public partial class EffectBanner : UserControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public EffectBanner()
        {
            InitializeComponent();
            _timer.Tick += (s, e) => ShowNext();
            Loaded += (s, e) => _timer.Start();
            Unloaded += (s, e) => _timer.Stop();
        }

        private void ShowNext()
        {
            try
            {
                var vm = PropSeverViewModel.Instance();
                if (vm.GiftEffectVM != null && vm.GiftEffectVM.TryNext(out SendItemSubBroadcastPacket gift))
                {
                    EffectPanel.DataContext = gift;
                    EffectText.Text = string.Format("{0} 送出 {1} 个 {2}", gift.sSenderNick, gift.iItemCount, vm.GetPropName(gift.iItemType));
                    EffectPanel.Visibility = Visibility.Visible;
                    // The chat panel hides the whole banner at a play start and a gift's end.
                    Visibility = Visibility.Visible;
                }
                else
                {
                    EffectPanel.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Drops the waiting gifts and hides the banner.</summary>
        public void CleanEffect()
        {
            PropSeverViewModel.Instance().GiftEffectVM?.CleanData();
            EffectPanel.Visibility = Visibility.Collapsed;
        }
    }
}
