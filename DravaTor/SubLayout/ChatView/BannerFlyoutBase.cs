using System;

namespace DravaTor.SubLayout.ChatView
{
    /// <summary>
    /// 飘屏对象
    /// </summary>
    public class BannerFlyoutBase
    {
        /// <summary>
        /// 特效类型 （1、图片、2、动效、3、文字 ）
        /// </summary>
        public int iEffectType { get; set; }
        /// <summary>
        /// 道具ID
        /// </summary>
        public int iPropId { get; set; }
        /// <summary>
        /// 道具数量
        /// </summary>
        public int iPropCount { get; set; }
        /// <summary>
        /// 发送人UserId
        /// </summary>
        public uint iUserId { get; set; }
        /// <summary>
        /// 发送人昵称
        /// </summary>
        public String sNick { get; set; } = "";
        /// <summary>
        /// 连击数
        /// </summary>
        public int iComboCount { get; set; }
        /// <summary>
        /// 发送人贵族等级 (the audience room passes it; 0 for none)
        /// </summary>
        public int iNobleLevel { get; set; }
    }

    /// <summary>
    /// The gift banner as the audience room's chat drives it (BannerFlyoutCtrl).
    /// </summary>
    public interface IBannerFlyout
    {
        void Clear();
        void InsertAnim(int iEffectType, int iPropId, int iPropCount, string sNick, uint iUserid = 0, int iComboCount = 0, int iNobleLevel = 0);
    }

    /// <summary>
    /// 飘屏单个对象
    /// </summary>
    public class BannerFlyoutCartoonItem
    {
        /// <summary>
        /// The banner data that this animation item displays.
        /// </summary>
        public BannerFlyoutBase baseItem;
        /// <summary>
        /// 飘屏文字对象
        /// </summary>
        public System.Windows.Media.Imaging.WriteableBitmap textBitmap;
        /// <summary>
        /// 当前行索引(0 or 1)
        /// </summary>
        public int iRowIndex { get; set; }
        /// <summary>
        /// 当前动画索引
        /// </summary>
        public int iFrameIndex { get; set; }
        /// <summary>
        /// 背景动画资源索引
        /// </summary>
        public int iStatBkIndex { get; set; }
    }
}
