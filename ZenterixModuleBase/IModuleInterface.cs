using System.Windows;
using AlbeRen;

namespace ZenterixModuleBase
{
    /// <summary>
    /// What the program's module host (CenterUtility) calls on each live-room module.
    /// </summary>
    public interface IModuleInterface
    {
        void Initialize(NetService net);

        void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId);

        void SetParentWnd(Window ParentWnd);
    }
}
