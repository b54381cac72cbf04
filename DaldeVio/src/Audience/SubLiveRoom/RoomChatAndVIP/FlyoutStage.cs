/*
 * Four stages of a scrolling banner: enter, stay, leave and end.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// 滚动栏动态显示的四种状态
    /// </summary>
    public enum FlyoutStage
    {
        Stage_Enter,
        Stage_Stay,
        Stage_Leave,
        Stage_End
    }
}
