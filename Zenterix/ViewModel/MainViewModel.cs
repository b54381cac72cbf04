/*
 * View model behind the main window, built by the IoC container with an IDataService. The
 * constructor asks the service for data once and copies the returned title into WelcomeTitle. The
 * other properties are bindable layout and navigation values.
 */
using Zenterix.Model;
using GalaSoft.MvvmLight;
namespace Zenterix.ViewModel
{

    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain auto-property that starts at 52 and raises no change notification when assigned.
        /// </summary>
        public int ConstSpliteWidth
        {
            get; set;
        } = 52;

        /// <summary>
        /// 分割总个数
        /// </summary>
        public int SplitePiece
        {
            get
            {
                return _splitePiece;
            }
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the new value differs from the
                // stored one.
                Set(ref _splitePiece, value);
            }
        }

        private int _splitePiece = 52;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel(IDataService dataService)
        {
            _dataService = dataService;
            // The callback runs once. On error it returns early and WelcomeTitle keeps its empty
            // default.
            _dataService.GetData(
                (item, error) =>
                {
                    if (error != null)
                    {
                        return;
                    }
                    WelcomeTitle = item.Title;
                });
        }

        public bool IsVideoNav
        {
            get
            {
                return _isVideoNav;
            }
            set
            {
                Set(ref _isVideoNav, value);
            }
        }

        public const string WelcomeTitlePropertyName = "WelcomeTitle";

        private readonly IDataService _dataService;

        private bool _isVideoNav = false;

        private string _welcomeTitle = string.Empty;
        public string WelcomeTitle
        {
            get
            {
                return _welcomeTitle;
            }

            set
            {
                Set(ref _welcomeTitle, value);
            }
        }
    }
}
