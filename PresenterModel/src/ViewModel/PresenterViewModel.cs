/*
 * Bindable selection state for choosing what to present: a live mode number plus lists of
 * monitors, windows and mobile entries, each with its currently selected item. Every setter uses
 * MvvmLight Set, so bindings are told when a property is replaced by a different value, while
 * changes inside a collection are reported by ObservableCollection itself. The lists stay null
 * until a caller assigns them.
 */
using GalaSoft.MvvmLight;
using PresenterModel.Model;
using TelriTia.moduleCom;
using System.Collections.ObjectModel;

namespace PresenterModel.ViewModel
{
    public class PresenterViewModel : ViewModelBase
    {
        /// <summary>
        /// Defaults to 1; nothing in this class checks its range.
        /// </summary>
        private int _iUILiveMode = 1;

        public int iUiLiveMode
        {
            get { return _iUILiveMode; }
            set
            {
                Set(() => iUiLiveMode, ref _iUILiveMode, value);
            }
        }

        private ObservableCollection<MoniterInfo> _monitorInfoList;
        public ObservableCollection<MoniterInfo> MonitorInfoList
        {
            get { return _monitorInfoList; }
            set
            {
                Set<ObservableCollection<MoniterInfo>>(() => MonitorInfoList, ref _monitorInfoList, value);
            }
        }

        private MoniterInfo _selectMonitor;
        public MoniterInfo SelectMonitor
        {
            get { return _selectMonitor; }
            set
            {
                Set(() => SelectMonitor, ref _selectMonitor, value);
            }
        }

        private ObservableCollection<WindowInfoModel> _windowInfoList;
        public ObservableCollection<WindowInfoModel> WindowInfoList
        {
            get { return _windowInfoList; }
            set
            {
                Set<ObservableCollection<WindowInfoModel>>(() => WindowInfoList, ref _windowInfoList, value);
            }
        }

        private WindowInfoModel _selectWindow;
        public WindowInfoModel SelectWindow
        {
            get { return _selectWindow; }
            set
            {
                Set(() => SelectWindow, ref _selectWindow, value);
            }
        }

        private ObservableCollection<MobileInfoModel> _mobileInfoList;
        public ObservableCollection<MobileInfoModel> MobileInfoList
        {
            get { return _mobileInfoList; }
            set
            {
                Set<ObservableCollection<MobileInfoModel>>(() => MobileInfoList, ref _mobileInfoList, value);
            }
        }

        /// <summary>
        /// Selected entry of the same type as MobileInfoList items; nothing here checks that it is
        /// one of them.
        /// </summary>
        private MobileInfoModel _selectVoice;
        public MobileInfoModel SelectVoice
        {
            get { return _selectVoice; }
            set
            {
                Set(() => SelectVoice, ref _selectVoice, value);
            }
        }


    }
}
