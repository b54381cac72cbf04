/*
 * Entry point the host uses for this module. One lazily created instance passes the network
 * service and live events on to the shared box view model, and it drops any exception they raise.
 * The parent window is accepted and not used.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using IxvaNix.ViewModel;
using ZenterixModuleBase;
using System.Windows;
using MiriTix;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Zenterix.Tests")]

namespace IxvaNix
{
    public class IxvaNixServer : IModuleInterface
    {
        #region 字段属性

        private static IxvaNixServer _instance;
        private TreasureBoxViewModel Vm;
        #endregion

        #region 接口实现

        /// <summary>
        /// Creates the instance on first use, and with it the view model.
        /// </summary>
        public static IxvaNixServer Instance()
        {
            return _instance ?? (_instance = new IxvaNixServer());
        }

        private IxvaNixServer()
        {
            Vm = IxvaNix.ViewModel.TreasureBoxViewModel.Instance();
        }

        public void Initialize(AlbeRen.NetService net)
        {
            try
            {
                if (Vm != null)
                {
                    Vm.Init(net);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only the event type is passed on; the presenter, channel and game ids are not used.
        /// </summary>
        public void LiveEvent(ZenterixLiveEventType EventType, long presenterUid, long TopSid, long SubSid, int GameId)
        {
            try
            {
                if (Vm != null)
                {
                    Vm.OnLiveEvent(EventType);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void SetParentWnd(Window ParentWnd)
        {
        }

        #endregion
    }
}
