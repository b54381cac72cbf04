/*
 * Collects pushed comment messages and hands them to BulletCtrl in batches. A single shared
 * instance subscribes to the client's push event while reception is switched on. It decodes short
 * notices into a pending list and flushes that list to BulletAction on the UI thread at most once
 * every 0.7 s. Messenger events for leaving and returning to the live room save and restore
 * bRecvFlag.
 */
using GalaSoft.MvvmLight;
using ZENTERIX;
using System;
using System.Collections.Generic;
using System.Linq;
using Wup.Jce;

namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    public class BulletViewModel : ViewModelBase
    {
        private static BulletViewModel _instance = null;
        /// <summary>
        /// Creates the instance on the first call and returns that same one afterward.
        /// </summary>
        public static BulletViewModel Instance()
        {
            if (_instance == null) _instance = new BulletViewModel();
            return _instance;
        }
        List<String> _bulletList = new List<String>();
        private bool _bRecvFlag = false;
        long _lastTime = 0;
        public BulletViewModel()
        {
            try
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(
                    this,
                    typeof(ZenterixModuleBase.ZenterixLiveEventType),
                    (ZenterixModuleBase.ZenterixLiveEventType obj) =>
                    {
                        if (obj == ZenterixModuleBase.ZenterixLiveEventType.LeaveLiveRoom)
                        {
                            OldRecvFlag = bRecvFlag;
                            bRecvFlag = false;
                        }
                        else if (obj == ZenterixModuleBase.ZenterixLiveEventType.BackLiveRoom)
                        {
                            bRecvFlag = OldRecvFlag;
                        }
                    });
            }
            catch
            {
            }
        }
        public bool bRecvFlag
        {
            get { return _bRecvFlag; }
            set
            {
                Set(ref _bRecvFlag, value);
                try
                {
                    // Turning on zeroes _lastTime, so the first notice flushes at once; turning
                    // off drops notices not yet flushed.
                    if (_bRecvFlag)
                        _lastTime = 0;
                    else
                        _bulletList.Clear();
                }
                catch { }
            }
        }
        public bool OldRecvFlag { get; set; }
        public Action<List<string>> BulletAction { get; set; }

        public void SetRecvMsg(bool bFlag)
        {
            try
            {
                // Adds or removes OnEventWSMsgPush on the client's push event; BulletCtrl calls
                // this whenever its visibility changes.
                if (bFlag)
                    CenterUtility.ClientNet.EventWSMsgPush += OnEventWSMsgPush;
                else
                    CenterUtility.ClientNet.EventWSMsgPush -= OnEventWSMsgPush;
            }
            catch { }
        }
        private void OnEventWSMsgPush(object sender, WSPushMessage e)
        {
            if (e == null) return;
            try
            {
                if (e.iUri == 1400)
                {
                    JceInputStream stream = new JceInputStream(e.sMsg.ToArray());
                    MessageNotice notice = new MessageNotice();
                    notice.ReadFrom(stream);

                    // Only contents shorter than 11 characters are queued; longer ones are dropped
                    // but still trigger the flush check below.
                    if (notice.sContent.Length < 11)
                    {
                        _bulletList.Add(notice.sContent);
                    }

                    // Ticks are 100 ns, so 10,000,000 * 0.7 is 0.7 s; a flush happens only when a
                    // notice arrives after that gap while something is pending.
                    if (DateTime.Now.Ticks - _lastTime > 10000000 * 0.7 && _bulletList.Count > 0)
                    {
                        _lastTime = DateTime.Now.Ticks;
                        // The callback gets this copy, so clearing _bulletList here does not empty
                        // what it receives.
                        var tempList = new List<string>(_bulletList);
                        _bulletList.Clear();

                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                            () =>
                            {
                                BulletAction?.Invoke(tempList);
                            });
                    }
                }
            }
            catch { }
        }
    }
}
