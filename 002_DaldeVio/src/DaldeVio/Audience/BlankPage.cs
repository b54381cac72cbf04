/*
 * Empty page that AudiencePage shows just before reloading the game page.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace DaldeVio.Audience
{
    public partial class BlankPage : Page, IComponentConnector
    {
        public BlankPage()
        {
            this.InitializeComponent();
        }
    }
}
