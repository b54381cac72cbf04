using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A recommended live card; Tag is the channel info shown by its style.
    /// </summary>
    public class RecommendVideoCtrl : Button
    {
        static RecommendVideoCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RecommendVideoCtrl), new FrameworkPropertyMetadata(typeof(RecommendVideoCtrl)));
        }
    }
}
