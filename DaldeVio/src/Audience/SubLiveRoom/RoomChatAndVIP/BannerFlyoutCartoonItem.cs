/*
 * Plain data pairing a BannerFlyoutBase request with the iRowIndex, iFrameIndex and iStatBkIndex
 * values and a WriteableBitmap; it has no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    public class BannerFlyoutCartoonItem
    {
        public int iRowIndex { get; set; }
        public int iFrameIndex { get; set; }
        public int iStatBkIndex { get; set; }
        public BannerFlyoutBase baseItem;
        public WriteableBitmap textBitmap;
    }
}
