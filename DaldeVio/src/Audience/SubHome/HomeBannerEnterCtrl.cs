/*
 * Button subclass whose constructor only runs InitializeComponent for its companion markup.
 */
namespace DaldeVio.Audience.SubHome
{
    using System.Windows.Controls;

    public partial class HomeBannerEnterCtrl : Button
    {
        public HomeBannerEnterCtrl()
        {
            this.InitializeComponent();
        }
    }
}
