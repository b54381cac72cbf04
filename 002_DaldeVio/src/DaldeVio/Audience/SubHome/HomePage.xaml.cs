/*
 * Owns the page's HomeViewModel as DataContext and fetches home data each time the page loads, and
 * again whenever the messenger sends UpdateHomePage while the page is visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubHome
{
    /// <summary>
    /// HomePage.xaml 的交互逻辑
    /// </summary>
    public partial class HomePage : Page
    {
        HomeViewModel vm = null;

        ~HomePage()
        {
        }

        public HomePage()
        {
            InitializeComponent();
            vm = new HomeViewModel();
            this.DataContext = vm;

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ZenterixModuleBase.ZenterixLiveEventType>(
                this,
                typeof(ZenterixModuleBase.ZenterixLiveEventType),
                async (ZenterixModuleBase.ZenterixLiveEventType obj) =>
                {
                    try
                    {
                        // The IsVisible check ignores refresh requests while the page is off
                        // screen; the next Page_Loaded fetches again.
                        if (this.IsVisible && obj == ZenterixModuleBase.ZenterixLiveEventType.UpdateHomePage)
                            await vm?.GetHomePageData();
                    }
                    catch { }
                });
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await vm?.GetHomePageData();
            }
            catch { }
        }
    }
}
