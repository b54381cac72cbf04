using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    /// <summary>
    /// A live-channel card; Tag is the channel info (sNick, sLiveDesc, sGameName) shown by its style.
    /// </summary>
    public class GameShowControl : Button
    {
        static GameShowControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GameShowControl), new FrameworkPropertyMetadata(typeof(GameShowControl)));
        }
    }
}
