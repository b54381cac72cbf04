using System.Windows;
using ZenterixModuleBase;

namespace ZenterixFans
{
    /// <summary>
    /// The fans-club module of the presenter panel, with what its callers use: the chat view model tells it
    /// when the presenter's live starts (LetSee) and ends (Closed), and SpeakCtrl gives it the window to open
    /// its windows over. No fans-club window exists in the project, so it keeps the room and the window.
    /// </summary>
    public class ZenterixFansServer
    {
        private static ZenterixFansServer _instance;

        public static ZenterixFansServer Instance()
        {
            return _instance ?? (_instance = new ZenterixFansServer());
        }

        public Window ParentWnd { get; private set; }

        public long PresenterUid { get; private set; }

        public long TopSid { get; private set; }

        public long SubSid { get; private set; }

        public bool IsLiving { get; private set; }

        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            IsLiving = EventType == ZenterixLiveEventType.LetSee;
            PresenterUid = presenterUid;
            this.TopSid = TopSid;
            this.SubSid = SubSid;
        }

        public void SetParentWnd(Window ParentWnd)
        {
            this.ParentWnd = ParentWnd;
        }
    }
}
