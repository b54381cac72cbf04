using System.Collections.Concurrent;
using GalaSoft.MvvmLight;
using ZENTERIX;

namespace RenriTro.GiftEffect
{
    /// <summary>
    /// The gift pushes (6501) waiting to be shown by EffectBanner, oldest first. Pushes arrive on the
    /// socket's thread; the banner takes them on the UI thread.
    /// </summary>
    public class GiftEffectViewModel : ViewModelBase
    {
        private readonly ConcurrentQueue<SendItemSubBroadcastPacket> _effects = new ConcurrentQueue<SendItemSubBroadcastPacket>();

        public void AddGiftEffectData(SendItemSubBroadcastPacket data)
        {
            if (data != null)
            {
                _effects.Enqueue(data);
            }
        }

        /// <summary>The next gift to show; false when none waits.</summary>
        public bool TryNext(out SendItemSubBroadcastPacket data)
        {
            return _effects.TryDequeue(out data);
        }

        public void CleanData()
        {
            while (_effects.TryDequeue(out _))
            {
            }
        }
    }
}
