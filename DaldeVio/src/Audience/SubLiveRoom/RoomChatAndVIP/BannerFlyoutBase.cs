/*
 * Plain data for one banner request, describing the prop sent, its sender and the effect; sNick
 * starts as an empty string rather than null.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    public class BannerFlyoutBase
    {
        public int iEffectType { get; set; }
        public int iPropId { get; set; }
        public int iPropCount { get; set; }
        public uint iUserId { get; set; }
        public int iComboCount { get; set; }
        public int iNobleLevel { get; set; }
        public string sNick { get; set; } = "";
    }
}
