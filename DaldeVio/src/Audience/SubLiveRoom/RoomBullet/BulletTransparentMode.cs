/*
 * Three transparency levels for bullet comments: low, mid and high.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    /// <summary>
    /// 弹幕透明度三种状态
    /// </summary>
    public enum BulletTransparentMode
    {
        Alpha_Low,
        Alpha_Mid,
        Alpha_Hig
    }
}
