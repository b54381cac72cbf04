using System.Collections.Generic;
using ZENTERIX;

namespace DravaTor.SubLayout.ChatView
{
    /// <summary>
    /// One piece of a split chat line: plain text in sContent when IsText, otherwise an emoji code
    /// in sEmoji.
    /// </summary>
    public struct StructContent
    {
        public bool IsText { get; set; }
        public string sContent { get; set; }
        public string sEmoji { get; set; }
    }

    /// <summary>
    /// One chat-list row. Exactly one of the Is* kind flags is meant to be set; the template shows
    /// a section for every flag that is true.
    /// </summary>
    public class PublicMessage
    {
        /// <summary>
        /// 聊天
        /// </summary>
        public bool IsTalk { get; set; }

        /// <summary>
        /// 礼物
        /// </summary>
        public bool IsGift { get; set; }

        /// <summary>
        /// 贵族进场
        /// </summary>
        public bool IsNobleEnter { get; set; }

        /// <summary>
        /// 房管通知
        /// </summary>
        public bool IsRoomMgrNotice { get; set; }

        /// <summary>
        /// 系统消息
        /// </summary>
        public bool IsSystemNotice { get; set; }

        /// <summary>
        /// Defaults to "" so the bindings never show null.
        /// </summary>
        public string Nick { get; set; } = "";


        public long Uid { get; set; }

        public long YYImid { get; set; }
      
        public bool IsHasNoble { get; set; }

        /// <summary>
        /// 贵族信息
        /// </summary>
        public NobleBase Noble { get; set; }

      
        public bool IsHasGuard { get; set; }
        /// <summary>
        /// 守护信息
        /// </summary>
        public GuardInfo Guard { get; set; }

        
        public bool IsHasFans { get; set; }
        /// <summary>
        /// 粉丝牌信息
        /// </summary>
        public BadgeInfo Fans { get; set; }


        /// <summary>
        /// 发言内容
        /// </summary>
        public string SpeakContent { get; set; } = "";


        /// <summary>
        /// 是否纯发言
        /// </summary>
        public bool IsContent { get; set; } = true;

        /// <summary>
        /// 发言内容集合
        /// </summary>
        public List<StructContent> vContent { get; set; } = new List<StructContent>();

        /// <summary>
        /// 礼物ID
        /// </summary>
        public int PropId { get; set; }

        /// <summary>
        /// 礼物数量
        /// </summary>
        public int PropCount { get; set; }

        /// <summary>
        /// 所骑坐骑ID
        /// </summary>
        public int Pet { get; set; }


        /// <summary>
        /// 房管类型
        /// </summary>
        public int RoomMgrType { get; set; }
      
    }
}
