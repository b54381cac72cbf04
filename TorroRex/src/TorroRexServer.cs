/*
 * Forwards the host's module calls (initialization with a network service, live events and the
 * parent window) to the shared GambleViewModel singleton. Each forward sits in a try/catch with an
 * empty handler, so an exception raised by the view model ends here and never reaches the host.
 */
using System;
using AlbeRen;
using ZenterixModuleBase;
using TorroRex.ViewModel;
using System.Windows;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Zenterix.Tests")]

namespace TorroRex
{
    public class TorroRexServer : ZenterixModuleBase.IModuleInterface
    {
        private static TorroRexServer _instance = null;
        /// <summary>
        /// Creates the server on the first call and returns that same object on every later call.
        /// </summary>
        public static TorroRexServer Instance()
        {
            if (_instance == null)
                _instance = new TorroRexServer();
            return _instance;
        }

        #region IModuleInterface成员

        public void Initialize(NetService net)
        {
            try
            {
                GambleViewModel.Instance().Initialize(net);
            }
            catch (Exception e)
            {
            }
        }

        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            try
            {
                GambleViewModel.Instance().LiveEvent(EventType, presenterUid, TopSid, SubSid);
            }
            catch (Exception e)
            {
            }
        }

        public void SetParentWnd(Window ParentWnd)
        {
            try
            {
                GambleViewModel.Instance().SetParentWnd(ParentWnd);
            }
            catch(Exception e)
            {
            }
        }

        #endregion
    }
}
