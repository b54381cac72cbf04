/*
 * One shared settings object whose bindable properties read and write Settings.Default directly,
 * with no cached copies.
 */
using GalaSoft.MvvmLight;
using Zenterix.Properties;

namespace Zenterix.ViewModel
{
    /// <summary>
    /// The settings page. Each switch writes its Settings key ("0" hides) and saves; the player
    /// and the danmaku follow through Settings.PropertyChanged.
    /// </summary>
    public class SettingViewModel : ViewModelBase
    {
        static SettingViewModel _instance;

        public static SettingViewModel Instance()
        {
            // Created lazily on first call without locking, so the first call is expected on one
            // thread.
            return _instance ?? (_instance = new SettingViewModel());
        }

        public bool RightColumnVisible
        {
            // Any stored value other than "0" reads as visible, so an unexpected value still shows
            // the column.
            get { return Settings.Default.RightColumnVisible != "0"; }
            set { Save("RightColumnVisible", value ? "1" : "0"); }
        }

        public bool BarrageVisible
        {
            get { return Settings.Default.BarrageVisible != "0"; }
            set { Save("BarrageVisible", value ? "1" : "0"); }
        }

        public bool PropToolVisible
        {
            get { return Settings.Default.PropToolVisible != "0"; }
            set { Save("PropToolVisible", value ? "1" : "0"); }
        }

        public double BarrageTransparency
        {
            get { return Settings.Default.BarrageTransparency; }
            set { Save("BarrageTransparency", value); }
        }

        void Save(string key, object value)
        {
            Settings.Default[key] = value;
            Settings.Default.Save();
            // Each key equals its property's name, so this notifies bindings on that same property
            // after the save.
            RaisePropertyChanged(key);
        }
    }
}
