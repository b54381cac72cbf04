/*
 * MvvmLight message carrying what the player page needs to enter a channel. TopSid and SubSid name
 * the channel; GameId and Uid feed the stream URL request. The other fields hold nick, game and
 * display data.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Zenterix
{
    public class PlayVideoMessage : MessageBase
    {
        public string Nick { get; set; }
        public int GameId { get; set; }
        public long TopSid { get; set; }
        public long SubSid { get; set; }
        public long Uid { get; set; }
        public string GameName { get; set; }
        public long lAttendeeCount { get; set; }
        public string sAvarUri { get; set; }
        public string sVideoUri { get; set; }
        public string sLiveDesc { get; set; }
    }
}
