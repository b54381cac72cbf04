using System.Windows.Threading;
using Zenterix.Com.WPFLib;
using System.Windows;
namespace DaldeVio.TitleBar
{
    /// <summary>
    /// Singleton DataContext of the title bar. It exposes the main and search view models so the
    /// XAML can bind through it.
    /// </summary>
    public class TitleViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private static TitleViewModel _instance;
        /// <summary>
        /// Created lazily with no locking; call it from the UI thread.
        /// </summary>
        public static TitleViewModel Instance()
        {
            if (_instance == null)
            {
                _instance = new TitleViewModel();
            }
            return _instance;
        }

        public TitleViewModel()
        {

        }
        public DaldeVio.ViewModel.MainViewModel MainVM
        {
            get
            {
                return DaldeVio.ViewModel.MainViewModel.Instance();
            }
        }
        public DaldeVio.Audience.SubSearch.SearchViewModel SearchVM
        {
            get
            {
                return DaldeVio.Audience.SubSearch.SearchViewModel.Instance();
            }
        }
        #region 属性
        private bool _bStaysOpen = true;
        public bool bStaysOpen
        {
            get { return _bStaysOpen; }
            set
            {
                Set("bStaysOpen", ref _bStaysOpen, value);
            }
        }

        #endregion
    }
}
