namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// emoji表情列表
    /// </summary>
    public class YYEmojiEntry
    {
        public string uri { get; set; }             // 图片名称
        /// <summary>
        /// Passed to the converter to find the image and inserted into the message when picked.
        /// </summary>
        public string Tag { get; set; }             // 图片索引
        public string emojiTag { get; set; }             // 表情字符索引，如： {\/动感光波}
    }    
}
