/*
 * Four display modes that set how much screen bullet comments cover.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    /// <summary>
    /// 弹幕展示模式
    /// </summary>
    public enum BulletViewMode
    {
        Mode_Top,
        Mode_Half,
        Mode_Full,
        Mode_Full_EX
    }
}
