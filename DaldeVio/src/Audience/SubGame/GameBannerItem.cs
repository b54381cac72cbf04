/*
 * Bindable view model for one banner slot that holds three banner entries and a position. Each
 * item setter goes through the MvvmLight Set helper, so bound views are notified when an item
 * changes.
 */
using GalaSoft.MvvmLight;

namespace DaldeVio.Audience.SubGame
{
    public class GameBannerItem : ViewModelBase
    {
        private ZENTERIX.BannerItem _item0 = null;
        private ZENTERIX.BannerItem _item1 = null;
        private ZENTERIX.BannerItem _item2 = null;

        /// <summary>
        /// Plain auto-property: unlike the three items, changing it raises no change notification.
        /// </summary>
        public int iIndex { get; set; }

        public ZENTERIX.BannerItem Item0 
        { 
            get => _item0;
            set => Set(ref _item0, value);
        }

        public ZENTERIX.BannerItem Item1 
        {
            get => _item1;
            set => Set(ref _item1, value);
        }

        public ZENTERIX.BannerItem Item2 
        {
            get => _item2;
            set => Set(ref _item2, value);
        }

    }
}
