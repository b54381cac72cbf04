using System.Collections.Concurrent;
using GalaSoft.MvvmLight;
using ZENTERIX;

namespace RenriTro.GiftBanner
{
    /// <summary>
    /// The world-banner gift pushes (6502) waiting to be shown, oldest first; their animations are the
    /// packages PropSeverViewModel unpacks into the RenriTroBanner cache.
    /// </summary>
    public class GiftWorldBannerViewModel : ViewModelBase
    {
        private readonly ConcurrentQueue<SendItemNoticeWordBroadcastPacket> _banners = new ConcurrentQueue<SendItemNoticeWordBroadcastPacket>();

        public void AddGiftWorldBannerData(SendItemNoticeWordBroadcastPacket data)
        {
            if (data != null)
            {
                _banners.Enqueue(data);
            }
        }

        /// <summary>The next banner to show; false when none waits.</summary>
        public bool TryNext(out SendItemNoticeWordBroadcastPacket data)
        {
            return _banners.TryDequeue(out data);
        }

        public void CleanData()
        {
            while (_banners.TryDequeue(out _))
            {
            }
        }
    }
}
