/*
 * Holds the bullet display options (whether bullets are received, view mode and transparency),
 * loading them from application settings when constructed and writing each changed value straight
 * back into those settings. It also listens on the default messenger: on an app-minimize event it
 * stores the receive flag and clears it, and on restore it puts the stored value back. Instance
 * lazily creates one shared object, though the public constructor still allows more.
 */
using GalaSoft.MvvmLight;
using ZenterixModuleBase;
using GalaSoft.MvvmLight.Messaging;

namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    public class BulletViewModel : ViewModelBase
    {
        static BulletViewModel _instance;

        public static BulletViewModel Instance()
        {
            if (_instance == null)
                _instance = new BulletViewModel();
            return _instance;
        }

        public BulletViewModel()
        {
            // Any exception from registration or the settings reads is swallowed; later steps are
            // then skipped and their properties keep default values.
            try
            {
                // Only messages sent with the typeof(ZenterixLiveEventType) token reach this
                // handler.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), (obj) =>
                {
                    if (obj == ZenterixLiveEventType.ON_APP_MIN)
                    {
                        // Saving first lets restore bring back the user's choice: true becomes
                        // false on minimize and true again on restore.
                        OldRecvFlag = bRecvFlag;
                        bRecvFlag = false;
                    }
                    else if (obj == ZenterixLiveEventType.ON_APP_RESTORE)
                    {
                        bRecvFlag = OldRecvFlag;
                    }
                });

                // These go through the setters, so an unchanged value does not write back to
                // settings.
                bRecvFlag = Properties.Settings.Default.ShowBullet;
                ViewMode = (BulletViewMode)Properties.Settings.Default.BulletMode;
                TransparentMode = (BulletTransparentMode)Properties.Settings.Default.BulletTransparency;
            }
            catch { }
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this object, and writes the current
        /// values into settings once more.
        /// </summary>
        ~BulletViewModel()
        {
            Properties.Settings.Default.ShowBullet = bRecvFlag;
            Properties.Settings.Default.BulletMode = (int)ViewMode;
            Properties.Settings.Default.BulletTransparency = (int)TransparentMode;
        }

        // Held as an object, so that the view model loads without the control's type (the settings logic needs none).
        object _bulletCtrl;
        public BulletCtrl BulletCtrl
        {
            get
            {
                return _bulletCtrl as BulletCtrl;
            }
            set
            {
                Set("BulletCtrl", ref _bulletCtrl, value);
            }
        }

        private bool _bRecvFlag;
        public bool bRecvFlag
        {
            get
            {
                return _bRecvFlag;
            }
            set
            {
                // Set returns true only when the value actually changed, and raises
                // PropertyChanged for the named property.
                if (Set("bRecvFlag", ref _bRecvFlag, value))
                {
                    Properties.Settings.Default.ShowBullet = value;
                }
            }
        }

        /// <summary>
        /// Not persisted; it only carries the flag across one minimize and restore.
        /// </summary>
        public bool OldRecvFlag { get; set; }

        private BulletViewMode _bulletViewMode;
        public BulletViewMode ViewMode 
        {
            get
            {
                return _bulletViewMode;
            }
            set
            {
                if (Set("ViewMode", ref _bulletViewMode, value))
                {
                    Properties.Settings.Default.BulletMode = (int)value;
                }
            }
        }

        private BulletTransparentMode _transparentMode;
        public BulletTransparentMode TransparentMode 
        {
            get
            {
                return _transparentMode;
            }
            set
            {
                if (Set("TransparentMode", ref _transparentMode, value))
                {
                    Properties.Settings.Default.BulletTransparency = (int)value;
                }
            }
        }
    }
}
