using System.Windows.Controls;

namespace DaldeVio.Anchor
{
    /// <summary>
    /// The presenter mode's page (the title bar's Anchor_Click navigates to it): it holds DravaTor's panel,
    /// which shows login, loading, authentication or the live panel as the presenter's state says.
    /// </summary>
    public partial class AnchorPage : Page
    {
        public AnchorPage()
        {
            InitializeComponent();
        }
    }
}
