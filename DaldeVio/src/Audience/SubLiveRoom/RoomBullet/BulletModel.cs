/*
 * Holds a message's text, empty by default, and its sender's Uid.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    public class BulletModel
    {
        public string Content { get; set; } = "";

        public long Uid { get; set; }
    }
}
