namespace DravaTor.SubLayout.ChatView
{
    /// <summary>
    /// 弹幕飞出的几个阶段
    /// </summary>
    public enum FlyoutStage
    {
        /// <summary>
        /// 开始进入
        /// </summary>
        Stage_Enter,
        /// <summary>
        /// 在屏幕中停留
        /// </summary>
        Stage_Stay,
        /// <summary>
        /// 离开屏幕
        /// </summary>
        Stage_Leave,
        /// <summary>
        /// 完全消失
        /// </summary>
        Stage_End
    }
}
