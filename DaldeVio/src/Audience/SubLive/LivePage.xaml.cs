using System.Windows;
using System.Windows.Controls;

namespace DaldeVio.Audience.SubLive
{
    /// <summary>
    /// Interaction logic for LivePage.xaml
    /// </summary>
    public partial class LivePage : Page
    {
        /// <summary>
        /// Empty page; no logic beyond loading its XAML.
        /// </summary>
        public LivePage()
        {
            InitializeComponent();
        }
    }
}
