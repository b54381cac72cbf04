/*
 * Turns pushed network messages into the data shown by the live-start notification popup. The
 * constructor subscribes ClientNet_EventWSMsgPush to every WSPushMessage. That handler decodes one
 * message kind into a WSBeginLivePopupMsg. On the UI thread it then replaces PopupMsg and
 * sLiveDesc and sends "ShowSubsNotifyWnd" with the WSBeginLivePopupMsg type as token, so the
 * listening window shows with its bound data already updated.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ZENTERIX;
using Wup.Jce;
using GalaSoft.MvvmLight.Threading;

namespace DaldeVio.SubscNotifyWnd
{
    public class SubscribeNotifyViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at the same 30-second text the window uses; the window rewrites it on each show
        /// and tick.
        /// </summary>
        string _countDown = "30s后自动关闭";
        /// <summary>
        /// 倒计时
        /// </summary>
        public string CountDown
        {
            get { return _countDown; }
            set { Set(() => CountDown, ref _countDown, value); }
        }
        WSBeginLivePopupMsg _popupMsg = new WSBeginLivePopupMsg();
        /// <summary>
        /// 消息
        /// </summary>
        public WSBeginLivePopupMsg PopupMsg
        {
            get { return _popupMsg; }
            set { Set(() => PopupMsg, ref _popupMsg, value); }
        }
        string _sLiveDesc = "";
        public string sLiveDesc
        {
            get { return _sLiveDesc; }
            set { Set(() => sLiveDesc, ref _sLiveDesc, value); }
        }
        public SubscribeNotifyViewModel()
        {
            try
            {
                // Gives the bound avatar a packaged default image before any push arrives.
                PopupMsg.sAvatarUrl = "pack://application:,,,/../Resources/Images/default_photo.png";
                CenterUtility.ClientNet.EventWSMsgPush += ClientNet_EventWSMsgPush;
            }
            catch (Exception)
            {
            }            
        }

        private void ClientNet_EventWSMsgPush(object sender, WSPushMessage e)
        {
            try
            {
                if (e == null)
                    return;
                // Only pushes with this one iUri are decoded; all others are ignored.
                if (e.iUri == 1024000)
                {
                    // Decoding runs on the thread that raised the event; only the property updates
                    // and the send are marshalled to the UI thread, where bindings and the window
                    // need them.
                    var inputStream = new JceInputStream(e.sMsg.ToArray());
                    var oPopupMsg = new WSBeginLivePopupMsg();
                    oPopupMsg.ReadFrom(inputStream);

                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PopupMsg = oPopupMsg;
                        sLiveDesc = string.Format("在播\"{0}\"，快抢个板凳坐好！", oPopupMsg.sLiveDesc);
                        Messenger.Default.Send<string>("ShowSubsNotifyWnd", typeof(WSBeginLivePopupMsg));
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
