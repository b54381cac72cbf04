/*
 * Plain mutable record for one on-screen text item: its text, sender uid and owner flag, a colour
 * defaulting to all bits set, its display rectangle, cached formatted text, three bitmap slots, a
 * row index and a speed value.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    public class BulletOwnDrawInfo
    {
        public string Content { get; set; } = "";
        public bool IsOwner { get; set; }
        public long Uid { get; set; }
        public uint FontColor { get; set; } = 0xFFFFFFFF;
        public Rect ShowRect = new Rect(0, 0, 0, 0);
        public FormattedText TextFormatted;
        public WriteableBitmap[] TextBitmap = new WriteableBitmap[3];
        public int CurRowIndex { get; set; }
        public int RandSpeed { get; set; }
    }
}
